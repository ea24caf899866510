/*
 * Plays back the on/off state of the green, yellow and red load-weight lights. The header gives
 * the number of flags per frame, and frame records keyed by an int index follow until -1. Play
 * activates or deactivates each light GameObject from flag 0 (green), flag 1 (yellow) and flag 2
 * (red). This is the same order ReplayLoadWeightLightsRecorder captures them in.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayLoadWeightLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        [Inject]
        private ISceneReplayService replayService;
        private int length;
        private LoadweightSystemDescriptor descriptor;

        public override void InitPlayer()
        {
            descriptor = GetComponent<LoadweightSystemDescriptor>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Flag count per frame; the recorder writes 3.
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            int index = reader.ReadInt32();
            while (index != -1)
            {
                // Each frame container is sized by the header count before Read fills it.
                ReplayMultipleBoolData replayLoadweightLights = new ReplayMultipleBoolData(length);
                replayLoadweightLights.Read(reader);
                RecordData.Add(index, replayLoadweightLights);
                index = reader.ReadInt32();
            }

            // Closes the timeline after the last recorded frame.
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData replayLoadweightLights = RecordData.Get(index);
            // Index 0 is green, 1 is yellow and 2 is red, matching the recorder's CurrentStatus
            // list.
            ApplyLight(descriptor.GreenLight, replayLoadweightLights, 0);
            ApplyLight(descriptor.YellowLight, replayLoadweightLights, 1);
            ApplyLight(descriptor.RedLight, replayLoadweightLights, 2);
        }

        private void ApplyLight(GameObject light, ReplayMultipleBoolData data, int index)
        {
            light.SetActive(data.Status[index]);
        }
    }
}
