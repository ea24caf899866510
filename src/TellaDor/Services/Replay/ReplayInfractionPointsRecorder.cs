/*
 * Records infraction point updates by queuing one record per InfractionPointsData notification
 * from the infraction service. Init subscribes and queues an initial record built from the
 * security and efficiency maximum points. HasToRecord is true while the queue is non-empty, and
 * each DoRecord writes only the oldest queued record. Notifications that arrive close together
 * therefore come out on later frames. The header carries the two maximum values as shorts.
 */
using System.Collections.Generic;
using TellaDor.Services.Infraction;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayInfractionPointsRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// Records waiting to be written, in arrival order.
        /// </summary>
        private Queue<ReplayInfractionPointsData> _presetsToSave = new Queue<ReplayInfractionPointsData>();

        [Inject]
        private IInfractionService _infractionService;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.INFRACTION_POINTS;
            }
        }

        protected override void WriteDefaultData()
        {
            // Efficiency then security, the order ReplayInfractionPointsPlayer.LoadDefaultData
            // reads them in. Values outside the short range are truncated by the cast.
            Writer.Write((short)_infractionService.EfficiencyMaxPoints);
            Writer.Write((short)_infractionService.SecurityMaxPoints);
        }

        protected override void Init()
        {
            _infractionService.SubscribeInfractionPoints(OnInfractionPoints);
            // The constructor takes security first, then efficiency, so the replay starts from
            // full points.
            _presetsToSave.Enqueue(new ReplayInfractionPointsData(_infractionService.SecurityMaxPoints, _infractionService.EfficiencyMaxPoints));
        }

        protected override void Dispose()
        {
            // Unsubscribes so the service stops calling into a disposed recorder.
            _infractionService.UnSubscribeInfractionPoints(OnInfractionPoints);
        }

        protected override void DoRecord()
        {
            // Dequeues one record per call. Dequeue on an empty queue throws, so this relies on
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

        private void OnInfractionPoints(InfractionPointsData infractionPointsData)
        {
            ReplayInfractionPointsData preset = new ReplayInfractionPointsData(infractionPointsData);
            _presetsToSave.Enqueue(preset);
        }
    }
}
