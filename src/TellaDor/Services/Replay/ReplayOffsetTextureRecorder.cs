/*
 * Marks objects for offset texture replay without storing any data. WriteDefaultData and DoRecord
 * write nothing, and the recorder is added only when an OffsetTextureDescriptor exists under the
 * object and the object's name contains "_TM".
 */
using TellaDor.Graphics;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayOffsetTextureRecorder : ReplayBaseRecorder {
        public override RecorderID ID { get { return RecorderID.OFFSET_TEXTURE; } }

        protected override void WriteDefaultData() {
            //ignored
        }

        protected override void Init() {
            //ignored
        }

        protected override void DoRecord() {
            //ignored
        }

        protected override bool HasToRecord() {
            // Returns true on the first frame, but DoRecord writes nothing then either.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder() {
            return GetComponentInChildren<OffsetTextureDescriptor>() != null && name.Contains("_TM");
        }

        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 1;
        }
    }
}
