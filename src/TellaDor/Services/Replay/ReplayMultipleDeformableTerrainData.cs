/*
 * Defines per-frame records for deformable terrain tiles, each an int array, plus a container
 * holding a list of them. Write emits a short count and then each tile as a short array length
 * followed by its ints. The container's Read reads no count and fills exactly the length tiles
 * created by the length constructor, so the count must be consumed and passed in first. Equality
 * compares the arrays element by element.
 */
using System.Collections.Generic;    
using System.IO;

using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
    public class ReplayDeformableTerrainData : ReplayBaseData {
        public int[] VertexesCompressed;

        public ReplayDeformableTerrainData(int[] vertexesCompressed) {
            VertexesCompressed = vertexesCompressed;
        }

        public ReplayDeformableTerrainData() { }

        /// <summary>
        /// The length is a short on the wire, so an array must hold at most 32767 ints. An array of
        /// 40000 would be written with length -25536.
        /// </summary>
        public override void Read(BinaryReader reader) {
            int lenghtArray = reader.ReadInt16();

            int[] vertexesCompressed = new int[lenghtArray];
            for (int i = 0; i < lenghtArray; i++) {
                vertexesCompressed[i] = reader.ReadInt32();
            }

            VertexesCompressed = vertexesCompressed;
        }

        public override void Write(BinaryWriter writer) {
            int lenghtArray = VertexesCompressed.GetLength(0);
            writer.Write((short)lenghtArray);

            for (int i = 0; i < lenghtArray; i++) {
                writer.Write(VertexesCompressed[i]);
            }
        }

        public override void Clear() {
            VertexesCompressed = null;
        }

        /// <summary>
        /// Equal only when both arrays have the same length and the same value at every position. A
        /// null argument or another type gives false.
        /// </summary>
        public override bool Equals(object obj) {
            ReplayDeformableTerrainData castObj = obj as ReplayDeformableTerrainData;
            if (ObjectUtil.IsNull(castObj))
                return false;

            if (VertexesCompressed.Length != castObj.VertexesCompressed.Length)
                return false;

            for (int i = 0; i < castObj.VertexesCompressed.Length; i++) {
                if (VertexesCompressed[i] != castObj.VertexesCompressed[i])
                    return false;
            }

            return true;
        }
    }

    public class ReplayMultipleDeformableTerrainData : ReplayBaseData {
        public List<ReplayDeformableTerrainData> Tiles = new List<ReplayDeformableTerrainData>();

        private int length;

        public ReplayMultipleDeformableTerrainData(int length) {
            // Only this constructor sets length, which Read depends on.
            this.length = length;

            Tiles = new List<ReplayDeformableTerrainData>(length);

            for (int i = 0; i < length; i++) {
                Tiles.Add(new ReplayDeformableTerrainData());
            }
        }

        public ReplayMultipleDeformableTerrainData() { }

        /// <summary>
        /// Keeps the given tile references. length stays 0 here, so Read on this instance consumes
        /// nothing.
        /// </summary>
        public ReplayMultipleDeformableTerrainData(List<ReplayDeformableTerrainData> data) {
            Tiles.Clear();

            foreach (var t in data) {
                Tiles.Add(t);
            }
        }

        /// <summary>
        /// Reads no count prefix: the loop runs length times, for example 4 tiles for a container
        /// built with 4.
        /// </summary>
        public override void Read(BinaryReader reader) {
            for (int i = 0; i < length; i++) {
                Tiles[i].Read(reader);
            }
        }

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

        /// <summary>
        /// Tiles are compared pairwise in list order, so the same tiles in a different order are
        /// unequal.
        /// </summary>
        public override bool Equals(object obj) {
            ReplayMultipleDeformableTerrainData castObj = obj as ReplayMultipleDeformableTerrainData;
            if (ObjectUtil.IsNull(castObj))
                return false;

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
