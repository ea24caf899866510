/*
 * Records, only on the first frame, one integer per PlateDescriptor child: the ObjectPositionY of
 * its first transform pivot. ReplayMultiplePlatesPlayer later copies that value to all pivots of
 * the matching descriptor.
 */
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
    public class ReplayMultiplePlatesRecorder : ReplayBaseRecorder {
        private PlateDescriptor[] _descriptors;

        private ReplayMultipleIntData value;

        public override RecorderID ID { get { return RecorderID.MULTIPLE_PLATE; } }

        protected override void WriteDefaultData() {
            Writer.Write((short)_descriptors.Length);
        }

        protected override void Init() {
            _descriptors = GetComponentsInChildren<PlateDescriptor>();
        }

        protected override void DoRecord() {
            int[] positionY = new int[_descriptors.Length];
            // Reads only TransformPivots[0], so every descriptor needs at least one pivot.
            for (int i = 0; i < _descriptors.Length; i++) 
                positionY[i] = _descriptors[i].TransformPivots[0].ObjectPositionY;

            value = new ReplayMultipleIntData(positionY);
            value.Write(Writer);
        }

        protected override bool HasToRecord() {
            return FirstFrame;
        }

        /// <summary>
        /// Needs more than one plate descriptor. An object with a single plate gets no recorder
        /// from this class.
        /// </summary>
        public override bool ShouldAddRecorder() {
            return GetComponentsInChildren<PlateDescriptor>().Length > 1;
        }
        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
