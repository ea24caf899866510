/*
 * Replays a motograder's moving parts. InitPlayer gathers 28 transforms from the
 * MotograderPartsDescriptor: cabin, chassis and wheels, circle and moldboard pivots, the left
 * lift, right lift and drawbar shift cylinders, and the ripper pivots and cylinder. LoadData
 * decodes the recorded snapshots. Play sets each transform's world position and Euler angles from
 * the snapshot entry with the same index, so this list must keep the exact order of
 * ReplayMotograderRecorder.Init.
 */
using System.Collections.Generic;    
using System.IO;

using TellaDor.Services.Replay.DataTypes;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayMotograderPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
        private List<Transform> _motograderComponents = new List<Transform>();

        private int _length;

        /// <summary>
        /// Lift and drawbar cylinder parts are added as axis, piston, link, but the ripper cylinder
        /// as axis, link, piston. Reordering any entry here without the same change in the recorder
        /// would apply saved poses to the wrong parts.
        /// </summary>
        public override void InitPlayer() {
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
        }

        /// <summary>
        /// Loops over the count read from the stream, not the list size. A count of 28 matches the
        /// list built above, and any larger value would index past it.
        /// </summary>
        public override void Play(int index) {
            ReplayMultipleTransformData data = RecordData.Get(index);

            for (int i = 0; i < _length; i++) {
                _motograderComponents[i].position = data.Transforms[i].Position;
                _motograderComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader) {
            _length = reader.ReadInt16();
        }

        /// <summary>
        /// Reads a short count, then pairs of an int frame index and a snapshot of that many
        /// transforms until an index of -1, for example 5, data, 11, data, -1. FinishTimeline is
        /// then called with lastIndex.
        /// </summary>
        public override void LoadData(BinaryReader reader, int lastIndex) {
            LoadDefaultData(reader);

            int index = reader.ReadInt32();
            while (index != -1) {
                var data = new ReplayMultipleTransformData(_length);
                data.Read(reader);

                RecordData.Add(index, data);

                index = reader.ReadInt32();
            }

            RecordData.FinishTimeline(lastIndex);
        }

        /// <summary>
        /// Clears the list and drops it.
        /// </summary>
        protected override void DoDestroy() {
            _motograderComponents.Clear();
            _motograderComponents = null;
        }
    }
}
