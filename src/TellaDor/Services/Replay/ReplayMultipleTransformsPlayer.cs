/*
 * Replays a set of transforms listed by a MultipleTransformsDescriptor. InitPlayer copies the
 * descriptor's transforms into a list. LoadData reads a short count, then index and snapshot pairs
 * until -1. Play sets each transform's world position and Euler angles from snapshot entry i, so
 * the descriptor's list must have the same order as when recorded.
 */
using System.Collections.Generic;    
using System.IO;

using TellaDor.Services.Replay.DataTypes;

using UnityEngine;

namespace TellaDor.Services.Replay {
    public class ReplayMultipleTransformsPlayer : ReplayBasePlayer<ReplayMultipleTransformData> {
        private List<Transform> transforms = new List<Transform>();

        private int length;

        public override void InitPlayer() {
            foreach(var t in GetComponent<MultipleTransformsDescriptor>().transforms) {
                transforms.Add(t);
            }
        }

        public override void LoadDefaultData(BinaryReader reader) {
            length = reader.ReadInt16();
        }

        public override void Play(int index) {
            ReplayMultipleTransformData data = RecordData.Get(index);

            // length comes from the stream and must not exceed the number of transforms on the
            // descriptor.
            for (int i = 0; i < length; i++) {
                transforms[i].position = data.Transforms[i].Position;
                transforms[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadData(BinaryReader reader, int lastIndex) {
            LoadDefaultData(reader);

            int index = reader.ReadInt32();
            while (index != -1) {
                var data = new ReplayMultipleTransformData(length);
                data.Read(reader);

                RecordData.Add(index, data);

                index = reader.ReadInt32();
            }

            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy() {
            transforms.Clear();
            transforms = null;
        }
    }
}
