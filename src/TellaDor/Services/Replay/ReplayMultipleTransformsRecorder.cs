/*
 * Records the transforms named by a MultipleTransformsDescriptor. Init copies them in descriptor
 * order, and WriteDefaultData writes their count as a short. Each recorded frame writes a snapshot
 * of all of them. A frame is written on the first frame and whenever any transform has moved.
 */
using System.Collections.Generic;

using TellaDor.Services.Replay.DataTypes;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayMultipleTransformsRecorder : ReplayBaseRecorder {
        List<Transform> transforms = new List<Transform>();

        private ReplayMultipleTransformData data;

        public override RecorderID ID { get { return RecorderID.MULTIPLE_TRANSFORMS; } }

        public override bool ShouldAddRecorder() {
            return gameObject.GetComponent<MultipleTransformsDescriptor>() != null;
        }

        public override void DefaultConfiguration() {
            // Sets a rate of 15 and a 6000 KB reservation, both higher than the machine recorders'
            // 6 and 500.
            Rate = 15;
            MemoryReservationInKiloBytes = 6000;
        }

        protected override void DoRecord() {
            data = new ReplayMultipleTransformData(transforms);
            data.Write(Writer);
        }

        protected override bool HasToRecord() {
            // FirstFrame ensures a starting pose is stored even if nothing moves.
            return ReplayUtils.AnyHasMoved(transforms) || FirstFrame;
        }

        protected override void Init() {
            foreach (Transform t in GetComponent<MultipleTransformsDescriptor>().transforms) {
                transforms.Add(t);
            }

            data = new ReplayMultipleTransformData(transforms);
        }

        protected override void WriteDefaultData() {
            Writer.Write((short)transforms.Count);
        }

        protected override void Dispose() {
            if (transforms != null) {
                transforms.Clear();
                transforms = null;
            }

            base.Dispose();
        }
    }
}
