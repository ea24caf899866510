/*
 * Plays back the security and efficiency infraction points. LoadDefaultData reads the efficiency
 * and then the security maximum as shorts and writes them into the infraction service. LoadData
 * then reads point records keyed by an int frame index until -1. Play raises OnInfractionPoints
 * whenever the current frame's record differs from the last one raised.
 */
using System;
using System.IO;
using TellaDor.Services.Infraction;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayInfractionPointsPlayer : ReplayBasePlayer<ReplayInfractionPointsData>
    {
        [Inject]
        private IInfractionService _infractionService;

        /// <summary>
        /// Last record raised. During loading it is the empty preset passed to every frame's
        /// constructor.
        /// </summary>
        private ReplayInfractionPointsData previousReplayPreset;

        public event Action<InfractionPointsData> OnInfractionPoints;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Efficiency comes before security, the order ReplayInfractionPointsRecorder writes
            // them in.
            _infractionService.EfficiencyMaxPoints = reader.ReadInt16();
            _infractionService.SecurityMaxPoints = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            previousReplayPreset = new ReplayInfractionPointsData();
            int index = reader.ReadInt32();

            while (index != -1)
            {
                // previousReplayPreset does not change inside this loop, so every frame is built
                // from the same empty preset.
                ReplayInfractionPointsData frameReplayData = new ReplayInfractionPointsData(previousReplayPreset);
                frameReplayData.Read(reader);
                RecordData.Add(index, frameReplayData);
                index = reader.ReadInt32();
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayInfractionPointsData replayInfractionData = RecordData.Get(index);

            // A null record or one equal to the last raised record produces no event.
            if (ObjectUtil.IsNull(replayInfractionData) || IsFrameEquals(replayInfractionData))
            {
                return;
            }

            // InfractionPointsData takes security points first, then efficiency points.
            OnInfractionPoints?.Invoke(new InfractionPointsData(replayInfractionData.CurrentSecurityPoints, replayInfractionData.CurrentEfficiencyPoints));

            // Remembered so the next Play raises only on a change.
            previousReplayPreset = replayInfractionData;
        }

        private bool IsFrameEquals(ReplayInfractionPointsData preset)
        {
            return ObjectUtil.IsNotNull(previousReplayPreset) && previousReplayPreset.Equals(preset);
        }
    }
}
