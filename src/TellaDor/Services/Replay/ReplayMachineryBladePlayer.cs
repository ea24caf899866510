/*
 * Replays the motion of a blade assembly. InitPlayer gathers eight transforms from the
 * MachineryBladeDescriptor: the two angle pivots, then the axis, link and piston of the lift
 * cylinder and of the tilt cylinder. LoadData rebuilds the recorded snapshots from the stream.
 * Play copies one snapshot's world position and Euler rotation onto each transform. The list order
 * must match ReplayMachineryBladeRecorder.Init, because snapshot entry i is applied to list entry
 * i.
 */
using System.Collections.Generic;    
using System.IO;

using TellaDor.Services.Replay.DataTypes;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayMachineryBladePlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
        private List<Transform> _bladeComponents = new List<Transform>();

        private int _length;

        public override void InitPlayer() {
            MachineryBladeDescriptor bladeDescriptor = GetComponent<MachineryBladeDescriptor>();

            _bladeComponents.Add(bladeDescriptor.liftAngle);
            _bladeComponents.Add(bladeDescriptor.tiltAngle);

            _bladeComponents.Add(bladeDescriptor.liftCylinder.axis);
            _bladeComponents.Add(bladeDescriptor.liftCylinder.link);
            _bladeComponents.Add(bladeDescriptor.liftCylinder.piston);

            _bladeComponents.Add(bladeDescriptor.tiltCylinder.axis);
            _bladeComponents.Add(bladeDescriptor.tiltCylinder.link);
            _bladeComponents.Add(bladeDescriptor.tiltCylinder.piston);
        }

        /// <summary>
        /// Loops over _length, which is read from the stream, not over the list count. It must not
        /// exceed the eight transforms gathered in InitPlayer.
        /// </summary>
        public override void Play(int index) {
            ReplayMultipleTransformData data = RecordData.Get(index);

            for (int i = 0; i < _length; i++) {
                _bladeComponents[i].position = data.Transforms[i].Position;
                _bladeComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader) {
            _length = reader.ReadInt16();
        }

        /// <summary>
        /// Stream layout: a short transform count, then pairs of an int frame index and one
        /// snapshot, ended by an index of -1. For example 0, data, 6, data, -1 yields two records,
        /// and FinishTimeline is then called with lastIndex.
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

        protected override void DoDestroy() {
            base.DoDestroy();

            if (_bladeComponents != null) {
                _bladeComponents.Clear();
                _bladeComponents = null;
            }
        }
    }
}
