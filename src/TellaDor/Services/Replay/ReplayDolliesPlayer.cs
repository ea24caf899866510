/*
 * Replays recorded dolly positions and rotations onto this object's dolly transforms.
 * LoadDefaultData reads the transform count from the header, and LoadData then reads one
 * ReplayMultipleTransformData of that size per frame. Play copies each recorded world position and
 * Euler rotation onto the matching transform by list index.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayDolliesPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private List<Transform> dollies = new List<Transform>();
        private int _length;

        public override void InitPlayer()
        {
            // Transforms are collected in the descriptor's order, which must match the order the
            // recorder used.
            foreach (var wheel in GetComponent<DollyDescriptor>().Dollies)
            {
                dollies.Add(wheel);
            }
        }

        public override void Play(int index)
        {
            var data = RecordData.Get(index);

            // Only the first _length transforms are set. The descriptor must supply at least that
            // many, or indexing the dollies list fails.
            for (int i = 0; i < _length; i++)
            {
                dollies[i].position = data.Transforms[i].Position;
                dollies[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }
        
        public override void LoadDefaultData(BinaryReader reader)
        {
            // This reads the 16-bit count that the recorder wrote in WriteDefaultData.
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // Entries are read as a frame index followed by a fixed-size transform block until an
            // index of -1.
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
            dollies.Clear();
            dollies = null;
        }
    }
}
