using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Stores once, at start, which position the vehicle's plate was given (the first pivot's Y).
    /// </summary>
    public class ReplayPlatesRecorder : ReplayBaseRecorder
    {
        private PlateDescriptor descriptor;
        private ReplayEnumData value;

        public override RecorderID ID => RecorderID.PLATE;

        protected override void WriteDefaultData()
        {
        }

        protected override void Init()
        {
            descriptor = GetComponent<PlateDescriptor>();
        }

        protected override void DoRecord()
        {
            // Only the first pivot's Y is stored, and the player writes that one value to every
            // pivot.
            value = new ReplayEnumData(descriptor.TransformPivots[0].ObjectPositionY);
            value.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // One record for the whole session.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            PlateDescriptor plate = GetComponent<PlateDescriptor>();
            // Plates with nothing to instantiate get no recorder.
            return ObjectUtil.IsNotNull(plate) && plate.GosToInstiantate.Count > 0;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // A single record needs only the lowest rate and a 1 KB reservation.
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
