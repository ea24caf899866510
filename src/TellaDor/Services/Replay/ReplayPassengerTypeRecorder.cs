using TellaDor.Services.Passengers;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the passenger's type (common or handicapped), writing a frame when it changes.
    /// </summary>
    public class ReplayPassengerTypeRecorder : ReplayBaseRecorder
    {
        private PassengerDescriptor descriptor;
        private ReplayEnumData data;

        public override RecorderID ID => RecorderID.PASSENGER_TYPE;

        protected override void Init()
        {
            // The descriptor is always present, because ShouldAddRecorder requires it on this
            // object.
            descriptor = GetComponent<PassengerDescriptor>();
            data = CurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            data = CurrentStatus();
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The type is compared with the last written value, or written anyway on the first
            // frame.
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
            MemoryReservationInKiloBytes = 1;
        }

        private ReplayEnumData CurrentStatus()
        {
            // The type is stored as a short, and the player casts it straight back to
            // PassengerType.
            return new ReplayEnumData((short)descriptor._passengerType);
        }
    }
}
