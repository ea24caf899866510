/*
 * Plays back recorded infraction events. LoadData reads event records keyed by an int frame index
 * until -1 and closes the timeline as an event timeline. It then builds InfractionEventDataList
 * from the timeline's events list so other code can see every infraction up front. During
 * playback, Play raises OnAnyInfraction for a frame that holds a real infraction different from
 * the last one raised, and remembers that infraction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Infraction;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayInfractionPlayer : ReplayBasePlayer<ReplayInfractionData>
    {
        [Inject]
        private IInfractionService _infractionService;

        /// <summary>
        /// Last infraction raised. During loading it is the empty preset given to every frame's
        /// constructor.
        /// </summary>
        private ReplayInfractionData previousReplayPreset;
        private ReplayInfractionData replayInfractionData;
        /// <summary>
        /// Full list of the replay's infractions, filled at the end of LoadData.
        /// </summary>
        public List<InfractionEventData> InfractionEventDataList;
        public event Action<InfractionEventData> OnAnyInfraction;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            // Reassigned only in Play, so during loading every frame is built from this same empty
            // preset.
            previousReplayPreset = new ReplayInfractionData();
            int index = reader.ReadInt32();

            while (index != -1)
            {
                ReplayInfractionData frameReplayData = new ReplayInfractionData(previousReplayPreset);
                frameReplayData.Read(reader);
                RecordData.Add(index, frameReplayData);
                index = reader.ReadInt32();
            }

            // The event variant takes an empty ReplayInfractionData along with lastIndex.
            RecordData.FinishTimelineEvents(lastIndex, new ReplayInfractionData());
            // Must run after the timeline is finished, because it reads
            // RecordData.GetEventsList().
            InitInfractionList();
        }

        private void InitInfractionList()
        {
            InfractionEventDataList = new List<InfractionEventData>();
            foreach (ReplayInfractionData preset in RecordData.GetEventsList())
            {
                // Copies the preset's fields into the InfractionEventData order: Id, Category,
                // Count, LocutionKey, Time, Points.
                InfractionEventDataList.Add(new InfractionEventData(preset.Id, preset.Category, preset.Count, preset.LocutionKey, preset.Time, preset.Points));
            }
        }

        public override void Play(int index)
        {
            // Frames with no event make TryGet fail, and nothing is raised for them.
            if (!RecordData.TryGet(index, out replayInfractionData))
            {
                return;
            }

            // Nothing is raised for a null entry, for InfractionId.None, or for a frame equal to
            // the previously raised one.
            if (ObjectUtil.IsNull(replayInfractionData) || replayInfractionData.Id.Equals(InfractionId.None) || IsFrameEquals(replayInfractionData))
            {
                return;
            }

            OnAnyInfraction?.Invoke(new InfractionEventData(replayInfractionData.Id, replayInfractionData.Category, replayInfractionData.Count, replayInfractionData.LocutionKey, replayInfractionData.Time, replayInfractionData.Points));

            // Remembered so that Play does not raise the same infraction twice in a row.
            previousReplayPreset = replayInfractionData;
        }

        private bool IsFrameEquals(ReplayInfractionData preset)
        {
            // Equality is decided by ReplayInfractionData.Equals.
            return ObjectUtil.IsNotNull(previousReplayPreset) && previousReplayPreset.Equals(preset);
        }
    }
}
