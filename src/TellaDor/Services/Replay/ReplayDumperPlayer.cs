/*
 * Replays recorded dumper poses onto the dump axis, telescopic cylinder axis and link, and each
 * cylinder piston. InitPlayer builds the transform list in the same fixed order as the recorder.
 * LoadDefaultData reads the entry size from the header, and Play copies each recorded world
 * position and Euler rotation onto the transform at the matching index.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayDumperPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        List<Transform> _dumperComponents = new List<Transform>();
        private int _length;

        public override void InitPlayer()
        {
            var dumperEquipment = GetComponent<DumperDescriptor>();

            // The order is the dump axis, then the cylinder axis and link, then the pistons in
            // array order. For example, three pistons give six transforms.
            _dumperComponents.Add(dumperEquipment.dumpAxis);

            _dumperComponents.Add(dumperEquipment.telescopicCylinder.axis);
            _dumperComponents.Add(dumperEquipment.telescopicCylinder.link);

            for (int i = 0; i < dumperEquipment.telescopicCylinder.pistons.Length; i++)
            {
                _dumperComponents.Add(dumperEquipment.telescopicCylinder.pistons[i].t);
            }
        }
        
        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // _length comes from the recorded header. If the descriptor now has fewer pistons than
            // when the recording was made, indexing past the list fails.
            for (int i = 0; i < _length; i++)
            {
                _dumperComponents[i].position = data.Transforms[i].Position;
                _dumperComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }
        public override void LoadDefaultData(BinaryReader reader)
        {
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // The loop reads a frame index and one transform block per entry, stopping at the -1
            // sentinel.
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                var unity = new ReplayMultipleTransformData(_length);
                unity.Read(reader);
                RecordData.Add(index, unity);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            _dumperComponents.Clear();
            _dumperComponents = null;
        }
    }
}
