/*
 * Records the blade assembly for replay. Init collects the same eight transforms, in the same
 * order, that ReplayMachineryBladePlayer applies, and WriteDefaultData writes their count as a
 * short. Each DoRecord writes a fresh snapshot of all eight transforms, but only on frames where
 * HasToRecord reports movement.
 */
using System.Collections.Generic;

using TellaDor.Services.Replay.DataTypes;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayMachineryBladeRecorder : ReplayBaseRecorder {
        private List<Transform> _bladeComponents = new List<Transform>();

        private ReplayMultipleTransformData _data;

        public override RecorderID ID { get { return RecorderID.MACHINERY_BLADE; } }

        public override bool ShouldAddRecorder() {
            return ObjectUtil.IsNotNull(GetComponent<MachineryBladeDescriptor>());
        }

        public override void DefaultConfiguration() {
            base.DefaultConfiguration();
            Rate = 6;  // Just to slow the reproduction with this number of frame rates
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData() {
            Writer.Write((short)_bladeComponents.Count);
        }

        /// <summary>
        /// Entry order is the stored layout: snapshot entry i belongs to list entry i, and the
        /// player assigns it back by the same index.
        /// </summary>
        protected override void Init() {
            MachineryBladeDescriptor bladeDescriptor = GetComponent<MachineryBladeDescriptor>();

            _bladeComponents.Add(bladeDescriptor.liftAngle);
            _bladeComponents.Add(bladeDescriptor.tiltAngle);

            _bladeComponents.Add(bladeDescriptor.liftCylinder.axis);
            _bladeComponents.Add(bladeDescriptor.liftCylinder.link);
            _bladeComponents.Add(bladeDescriptor.liftCylinder.piston);

            _bladeComponents.Add(bladeDescriptor.tiltCylinder.axis);
            _bladeComponents.Add(bladeDescriptor.tiltCylinder.link);
            _bladeComponents.Add(bladeDescriptor.tiltCylinder.piston);

            // DoRecord replaces this snapshot with a new one on every recorded frame.
            _data = new ReplayMultipleTransformData(_bladeComponents);
        }

        protected override void DoRecord() {
            // A new snapshot is built per call so it captures the transforms as they are at this
            // frame.
            _data = new ReplayMultipleTransformData(_bladeComponents);
            _data.Write(Writer);
        }

        /// <summary>
        /// Depends only on ReplayUtils.AnyHasMoved. Unlike the motograder and multiple-transforms
        /// recorders, FirstFrame does not force a record here.
        /// </summary>
        protected override bool HasToRecord() {
            return ReplayUtils.AnyHasMoved(_bladeComponents);
        }

        protected override void Dispose() {
            base.Dispose();

            if (_bladeComponents != null) {
                _bladeComponents.Clear();
                _bladeComponents = null;
            }
        }
    }
}
