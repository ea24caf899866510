/*
 * Records the motograder's 28 moving transforms for replay. Init gathers them from
 * MotograderPartsDescriptor in the order ReplayMotograderPlayer expects, and WriteDefaultData
 * writes that count as a short. Each recorded frame writes a new snapshot of every transform. A
 * frame is recorded on the first frame and afterwards whenever any transform has moved.
 */
using System.Collections.Generic;

using TellaDor.Services.Replay.DataTypes;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayMotograderRecorder : ReplayBaseRecorder {
        private List<Transform> _motograderComponents = new List<Transform>();

        private ReplayMultipleTransformData _data;

        public override RecorderID ID { get { return RecorderID.MOTOGRADER_TRANSFORMS; } }

        public override bool ShouldAddRecorder() {
            return ObjectUtil.IsNotNull(GetComponent<MotograderPartsDescriptor>());
        }

        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 6;  // Just to slow the reproduction with this number of frame rates
            MemoryReservationInKiloBytes = 500;
        }

        /// <summary>
        /// Must be the same count the player reads with ReadInt16. It is 28 for the list built in
        /// Init.
        /// </summary>
        protected override void WriteDefaultData() {
            Writer.Write((short)_motograderComponents.Count);
        }

        /// <summary>
        /// Order matters: each snapshot stores entries by list position, and the player applies
        /// entry i to its own entry i. Any addition or reorder must be made in both classes.
        /// </summary>
        protected override void Init() {
            MotograderPartsDescriptor descriptor = GetComponent<MotograderPartsDescriptor>();

            _motograderComponents.Add(descriptor.FrontCabin);
            _motograderComponents.Add(descriptor.FrontChassisWheels);
            _motograderComponents.Add(descriptor.FrontWheelL);
            _motograderComponents.Add(descriptor.FrontWheelR);
            _motograderComponents.Add(descriptor.BackWheelsStructureLeft);
            _motograderComponents.Add(descriptor.BackWheelsStructureRight);
            _motograderComponents.Add(descriptor.BucketCenterCylinderBase);
            _motograderComponents.Add(descriptor.BucketCenterCylinderTop);
            _motograderComponents.Add(descriptor.CircleRotationBackPivot);
            _motograderComponents.Add(descriptor.CircleRotationFrontPivot);
            _motograderComponents.Add(descriptor.MoldboardTipPositionPivot);
            _motograderComponents.Add(descriptor.MoldboardTipRotationPivot);
            _motograderComponents.Add(descriptor.LeftLiftCylinder.axis);
            _motograderComponents.Add(descriptor.LeftLiftCylinder.piston);
            _motograderComponents.Add(descriptor.LeftLiftCylinder.link);
            _motograderComponents.Add(descriptor.RightLiftCylinder.axis);
            _motograderComponents.Add(descriptor.RightLiftCylinder.piston);
            _motograderComponents.Add(descriptor.RightLiftCylinder.link);
            _motograderComponents.Add(descriptor.DrawbarShiftCylinder.axis);
            _motograderComponents.Add(descriptor.DrawbarShiftCylinder.piston);
            _motograderComponents.Add(descriptor.DrawbarShiftCylinder.link);
            _motograderComponents.Add(descriptor.RipperLiftPivot);
            _motograderComponents.Add(descriptor.RipperTiltPivot);
            _motograderComponents.Add(descriptor.RipperBottomLiftLink);
            _motograderComponents.Add(descriptor.RipperBottomLiftPivot);
            _motograderComponents.Add(descriptor.RipperUpperCylinder.axis);
            _motograderComponents.Add(descriptor.RipperUpperCylinder.link);
            _motograderComponents.Add(descriptor.RipperUpperCylinder.piston);

            _data = new ReplayMultipleTransformData(_motograderComponents);
        }

        protected override void DoRecord() {
            // Builds a new snapshot per call, capturing the transforms' state at this frame before
            // writing it.
            _data = new ReplayMultipleTransformData(_motograderComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord() {
            // FirstFrame guarantees an initial pose is written even when nothing moves, so replay
            // has a starting state.
            return ReplayUtils.AnyHasMoved(_motograderComponents) || FirstFrame;
        }

        /// <summary>
        /// The null check makes a second call harmless, since the list is already null after the
        /// first.
        /// </summary>
        protected override void Dispose() {
            if (_motograderComponents != null) {
                _motograderComponents.Clear();
                _motograderComponents = null;
            }

            base.Dispose();
        }
    }
}
