/*
 * Restores the block colour element of every MaterialDescriptor under this object, once, during
 * replay. LoadData reads the recorded integer arrays. The first Play call writes entry i into
 * descriptor i and reapplies its material through MaterialCreator in Replay mode, and later calls
 * return at once.
 */
using System.IO;

using TellaDor.Graphics;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
    public class ReplayMaterialPlayer : ReplayBasePlayer<ReplayMultipleIntData> {
        private MaterialDescriptor[] descriptor;
        private bool firstFrame = true;

        private int _length;

        public override void InitPlayer() {
            descriptor = GetComponentsInChildren<MaterialDescriptor>();
        }

        /// <summary>
        /// Descriptor i takes Status[i], so the child order found by GetComponentsInChildren must
        /// match the order at recording time. The record must hold at least descriptor.Length
        /// entries.
        /// </summary>
        public override void Play(int index) {
            if (!firstFrame)
                return;

            ReplayMultipleIntData data = RecordData.Get(index);
            for (int i = 0; i < descriptor.Length; i++) {
                descriptor[i].BlockColorElement = data.Status[i];
                MaterialCreator.SetProperties(descriptor[i], SimulatorModes.Mode.Replay);
            }
            firstFrame = false;
        }

        public override void LoadDefaultData(BinaryReader reader) {
            _length = reader.ReadInt16();
        }

        /// <summary>
        /// Reads a short entry count, then int index and record pairs until -1, and ends with
        /// FinishTimeline at lastIndex.
        /// </summary>
        public override void LoadData(BinaryReader reader, int lastIndex) {
            LoadDefaultData(reader);

            int index = reader.ReadInt32();
            while (index != -1) {
                var data = new ReplayMultipleIntData(_length);
                data.Read(reader);

                RecordData.Add(index, data);

                index = reader.ReadInt32();
            }

            RecordData.FinishTimeline(lastIndex);
        }
    }
}
