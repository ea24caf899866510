using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Lights the recorded side of the police lights while they were blinking, and turns them off
    /// otherwise.
    /// </summary>
    public class ReplayPoliceLightsPlayer : ReplayBasePlayer<ReplayMultipleBoolData>
    {
        private PoliceLightHandler handler;
        private ReplayMultipleBoolData lastStatus;

        public override void InitPlayer()
        {
            handler = GetComponent<PoliceLightHandler>();
            // The handler is initialised only if it is not ready yet, so an existing setup is not
            // redone.
            if (!handler.IsReady)
            {
                handler.Init();
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                // Each frame holds two bools: whether the lights are blinking, and whether the
                // left side is lit.
                ReplayMultipleBoolData data = new ReplayMultipleBoolData(2);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayMultipleBoolData data = RecordData.Get(index);
            // lastStatus starts unset, and repeated frames are skipped so the handler is not
            // called again each frame.
            if (data.Equals(lastStatus))
            {
                return;
            }
            lastStatus = data;

            // The lit side matters only while blinking. Otherwise the lights are turned off
            // whatever side was stored.
            if (data.Status[0])
            {
                handler.SetLights(data.Status[1]);
            }
            else
            {
                handler.TurnOff();
            }
        }
    }
}
