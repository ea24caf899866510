/*
 * Restores the Y position value of every plate pivot, once, during replay. InitPlayer collects the
 * PlateDescriptor children and builds PlateCreator instances initialised in Replay mode. LoadData
 * reads the recorded integer arrays. The first Play call writes value i into every pivot of
 * descriptor i and calls SetSettings on creator i.
 */
using System.IO;

using TellaDor.Services.Replay.DataTypes;
using TellaDor.SimulatorModes;

namespace TellaDor.Services.Replay {
    public class ReplayMultiplePlatesPlayer : ReplayBasePlayer<ReplayMultipleIntData> {
        private PlateDescriptor[] _descriptors;
        private PlateCreator[] _creators;

        private bool _firstFrame = true;

        private int _length;

        public override void InitPlayer() {
            _descriptors = GetComponentsInChildren<PlateDescriptor>();
            _creators = DescriptorCreators<PlateDescriptor, PlateCreator>.CreateWithChildrens(gameObject);
            foreach (PlateCreator creator in _creators)
                creator.InitializeCreator(Mode.Replay);
        }

        /// <summary>
        /// _creators[i] is paired with _descriptors[i], so both arrays are taken to line up one to
        /// one. After the first call, later frames change nothing.
        /// </summary>
        public override void Play(int index) {
            if (!_firstFrame)
                return;

            var data = RecordData.Get(index);
            for (int i = 0; i < _descriptors.Length; i++) {
                foreach (var list in _descriptors[i].TransformPivots)
                    list.ObjectPositionY = data.Status[i];
                _creators[i].SetSettings();
            }

            _firstFrame = false;
        }

        public override void LoadDefaultData(BinaryReader reader) {
            _length = reader.ReadInt16();
        }

        /// <summary>
        /// Same framing as the other players: a short count, then index and record pairs until -1,
        /// then FinishTimeline at lastIndex.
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
