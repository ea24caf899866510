using TellaDor.Services.Passengers;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records whether a passenger's body is in the scene, writing a frame when that changes.
    /// </summary>
    public class ReplayPassengerActiveRecorder : ReplayBaseRecorder
    {
        private ReplayBoolData data;

        public override RecorderID ID => RecorderID.PASSENGER_ACTIVE;

        protected override void Init()
        {
            // This is the baseline for change detection. The first write still happens because of
            // FirstFrame.
            data = CurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // The state is read again rather than reusing the one HasToRecord compared.
            data = CurrentStatus();
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return !data.Equals(CurrentStatus()) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<PassengerDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 3;
            // Only a bool changes here, so a 1 KB reservation is requested.
            MemoryReservationInKiloBytes = 1;
        }

        private ReplayBoolData CurrentStatus()
        {
            // activeInHierarchy counts the body as gone when any parent is switched off, not only
            // the object itself.
            return new ReplayBoolData(gameObject.activeInHierarchy);
        }
    }
}
