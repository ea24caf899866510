/*
 * Defines the per-frame records for deformable mesh tiles. ReplayDeformableMeshData holds one
 * tile: a zone id, a tile index, a float height array and a dirty flag.
 * ReplayMultipleDeformableMeshData holds a list of them. Write emits a short tile count and then
 * each tile. Read consumes no count and fills exactly length pre-built tiles, so a reader must
 * read that count first and build the container with the length constructor.
 */
using System.Collections.Generic;    
using System.IO;

using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
    public class ReplayDeformableMeshData : ReplayBaseData {
        public int ZoneId;
        public int TileIndex;
        public float[] HeightsArray;
        public bool Dirty;

        public ReplayDeformableMeshData(int zoneId, int tileIndex, float[] heightsArray, bool dirty) {
            ZoneId = zoneId;
            TileIndex = tileIndex;

            HeightsArray = heightsArray;
            Dirty = dirty;
        }

        public ReplayDeformableMeshData() { }

        /// <summary>
        /// Zone id, tile index and array length are each a short on the wire, so values must fit in
        /// -32768..32767. For example, a zone id of 40000 is written as -25536 and read back that
        /// way.
        /// </summary>
        public override void Read(BinaryReader reader) {
            ZoneId = reader.ReadInt16();
            TileIndex = reader.ReadInt16();
            int lenghtArray = reader.ReadInt16();
            
            float[] heightsArray = new float[lenghtArray];
            for (int i = 0; i < lenghtArray; i++) {
                heightsArray[i] = reader.ReadSingle();
            }

            HeightsArray = heightsArray;

            Dirty = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer) {
            writer.Write((short)ZoneId);
            writer.Write((short)TileIndex);

            // Field order mirrors Read: zone id, tile index, height count, the heights, then the
            // dirty flag.
            int lenghtArray = HeightsArray.GetLength(0);
            writer.Write((short)lenghtArray);
            
            for (int i = 0; i < lenghtArray; i++) {
                writer.Write(HeightsArray[i]);
            }

            writer.Write(Dirty);
        }

        public override void Clear() {
            HeightsArray = null;
        }

        /// <summary>
        /// Compares TileIndex, ZoneId and every height exactly. Dirty is not compared, so two tiles
        /// that differ only in that flag are equal. A null argument or another type gives false.
        /// </summary>
        public override bool Equals(object obj) {
            ReplayDeformableMeshData castObj = obj as ReplayDeformableMeshData;
            if (ObjectUtil.IsNull(castObj))
                return false;

            if (castObj.TileIndex != TileIndex)
                return false;

            if (castObj.ZoneId != ZoneId)
                return false;

            if (HeightsArray.Length != castObj.HeightsArray.Length)
                return false;

            for (int i = 0; i < castObj.HeightsArray.Length; i++) {
                if (HeightsArray[i] != castObj.HeightsArray[i])
                    return false;
            }

            return true;
        }
    }

    public class ReplayMultipleDeformableMeshData : ReplayBaseData {
        public List<ReplayDeformableMeshData> Tiles = new List<ReplayDeformableMeshData>();

        private int length;

        /// <summary>
        /// Pre-fills length empty tiles so Read can fill them in place. With length 3, Read calls
        /// Tiles[0], Tiles[1] and Tiles[2].Read in sequence.
        /// </summary>
        public ReplayMultipleDeformableMeshData(int length)
        {
            this.length = length;

            Tiles = new List<ReplayDeformableMeshData>(length);

            for (int i = 0; i < length; i++) {
                Tiles.Add(new ReplayDeformableMeshData());
            }
        }

        public ReplayMultipleDeformableMeshData() { }

        /// <summary>
        /// Keeps references to the given tiles rather than copies. length stays 0 here, so Read on
        /// such an instance consumes nothing.
        /// </summary>
        public ReplayMultipleDeformableMeshData(List<ReplayDeformableMeshData> data) {
            Tiles.Clear();

            foreach (var t in data) {
                Tiles.Add(t);
            }
        }

        /// <summary>
        /// Reads exactly length tiles and no count prefix.
        /// </summary>
        public override void Read(BinaryReader reader) {
            for (int i = 0; i < length; i++) {
                Tiles[i].Read(reader);
            }
        }

        /// <summary>
        /// The count is cast to short, so a list must hold at most 32767 tiles to be read back with
        /// the same count.
        /// </summary>
        public override void Write(BinaryWriter writer) {
            writer.Write((short)Tiles.Count);
            foreach (var t in Tiles) {
                t.Write(writer);
            }
        }

        public override void Clear() {
            if (ObjectUtil.IsNotNull(Tiles)) {
                Tiles.Clear();
                Tiles = null;
            }
        }

        public override bool Equals(object obj) {
            ReplayMultipleDeformableMeshData castObj = obj as ReplayMultipleDeformableMeshData;
            if (ObjectUtil.IsNull(castObj))
                return false;

            // Compares Tiles.Count, so instances built from a list are compared tile by tile.
            if (castObj.Tiles.Count != Tiles.Count)
                return false;

            for (int i = 0; i < Tiles.Count; i++) {
                if (!castObj.Tiles[i].Equals(Tiles[i]))
                    return false;
            }

            return true;
        }
    }
}
