/*
 * Records infraction events by queuing a ReplayInfractionData for each notification from the
 * infraction service. Init subscribes and Dispose unsubscribes. HasToRecord is true while the
 * queue is non-empty, and DoRecord writes the oldest queued record, so several infractions in one
 * frame are spread over later frames. No header data is written, which matches
 * ReplayInfractionPlayer's empty LoadDefaultData.
 */
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayInfractionRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// Pending infraction records, written oldest first.
        /// </summary>
        private Queue<ReplayInfractionData> _presetsToSave = new Queue<ReplayInfractionData>();

        [Inject]
        private IInfractionService _infractionService;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.INFRACTION;
            }
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void Init()
        {
            _infractionService.SubscribeAnyInfraction(OnInfraction);
        }

        protected override void Dispose()
        {
            // Stops the service from calling OnInfraction after disposal.
            _infractionService.UnSubscribeAnyInfraction(OnInfraction);
        }

        protected override void DoRecord()
        {
            // Writes exactly one record. Dequeue throws on an empty queue, so this relies on
            // HasToRecord having returned true.
            _presetsToSave.Dequeue().Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return _presetsToSave.Count > 0;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        private void OnInfraction(InfractionEventData infractionEventData)
        {
            // Converts the service's event data into the replay format at the moment it arrives.
            ReplayInfractionData preset = new ReplayInfractionData(infractionEventData);
            _presetsToSave.Enqueue(preset);
        }
    }
}
