/*
 * Records the BlockColorElement of every MaterialDescriptor under this object as one integer
 * array, only on the first frame. The count written by WriteDefaultData is what
 * ReplayMaterialPlayer reads back as the array length.
 */
using TellaDor.Graphics;
using TellaDor.Services.Replay.DataTypes;  

namespace TellaDor.Services.Replay {
    public class ReplayMaterialRecorder : ReplayBaseRecorder {
        private MaterialDescriptor[] _descriptors;

        private ReplayMultipleIntData value;

        public override RecorderID ID { get { return RecorderID.GRAPHICS_MATERIAL; } }

        protected override void WriteDefaultData() {
            Writer.Write((short)_descriptors.Length);
        }

        protected override void Init() {
            _descriptors = GetComponentsInChildren<MaterialDescriptor>();
        }

        protected override void DoRecord() {
            // One int per descriptor, in GetComponentsInChildren order, which is the order the
            // player applies them in.
            int[] blockColorElements = new int[_descriptors.Length];
            for (int i = 0; i < _descriptors.Length; i++) 
                blockColorElements[i] = _descriptors[i].BlockColorElement;

            value = new ReplayMultipleIntData(blockColorElements);
            value.Write(Writer);
        }

        /// <summary>
        /// Only the first frame is written, so a replay holds a single colour state.
        /// </summary>
        protected override bool HasToRecord() {
            return FirstFrame;
        }

        public override bool ShouldAddRecorder() {
            MaterialDescriptor[] descriptors = GetComponentsInChildren<MaterialDescriptor>();

            // Needs at least one descriptor, and the first one must be non-null.
            return ObjectUtil.IsNotNull(descriptors) && descriptors.Length != 0 && ObjectUtil.IsNotNull(descriptors[0]);
        }
        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
