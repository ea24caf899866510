/*
 * Serializes one deformable-terrain particle snapshot (a ParticlesData) for the replay stream, and
 * reads it back. The format has three parts in order: a 16-bit count followed by that many
 * compressed transform records, then a 16-bit count followed by that many position-corrector
 * records, then a single timestamp. Read must mirror Write field for field, so any change to one
 * needs the same change to the other. Equality is defined by the timestamp alone.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Custom Data class to be recorded
    /// </summary>
    public class ReplayDeformableTerrainParticlesData : ReplayBaseData
    {
        /// <summary>
        /// Write dereferences Data and both of its arrays, so all three must be non-null whenever
        /// an entry is written.
        /// </summary>
        public ParticlesData Data;

        public ReplayDeformableTerrainParticlesData(ParticlesData data)
        {
            Data = data;
        }

        /// <summary>
        /// The parameterless form exists so that Read has a ParticlesData instance to fill.
        /// </summary>
        public ReplayDeformableTerrainParticlesData()
        {
            Data = new ParticlesData();
        }
        
        public override void Read(BinaryReader reader)
        {
            // The count is stored as a 16-bit value, so only counts up to 32767 round-trip through
            // Write and Read.
            int transformDataLength = reader.ReadInt16();
            // Each compressed record is read in this order: a 16-bit Id, three bytes of position
            // delta, three bytes of rotation, and one byte of scale.
            var tDatas = new TransformDataCompressor.CompressedTransformsData[transformDataLength];
            for (int i = 0; i < transformDataLength; i++)
            {
                tDatas[i].Id = reader.ReadInt16();
                tDatas[i].deltaPosition.x = reader.ReadByte();
                tDatas[i].deltaPosition.y = reader.ReadByte();
                tDatas[i].deltaPosition.z = reader.ReadByte();
                tDatas[i].rotation.x = reader.ReadByte();
                tDatas[i].rotation.y = reader.ReadByte();
                tDatas[i].rotation.z = reader.ReadByte();
                tDatas[i].scale = reader.ReadByte();
            }
            Data.transformsData = tDatas;

            // Corrector records keep full float positions, unlike the byte deltas above, followed
            // by byte rotation and byte scale.
            int positionCorrectorLength = reader.ReadInt16();
            var pCorrector = new TransformDataCompressor.PositionTransformDataCorrector[positionCorrectorLength];
            for (int i = 0; i < positionCorrectorLength; i++)
            {
                pCorrector[i].Id = reader.ReadInt16();
                pCorrector[i].position.x = reader.ReadSingle();
                pCorrector[i].position.y = reader.ReadSingle();
                pCorrector[i].position.z = reader.ReadSingle();
                pCorrector[i].rotation.x = reader.ReadByte();
                pCorrector[i].rotation.y = reader.ReadByte();
                pCorrector[i].rotation.z = reader.ReadByte();
                pCorrector[i].scale = reader.ReadByte();
            }

            // The timestamp comes after both arrays in the stream. Read takes it last to match the
            // order Write uses.
            Data.timeStamp = reader.ReadSingle();
            Data.positionCorrector = pCorrector;

        }

        public override void Write(BinaryWriter writer)
        {
            // GetLength(0) on these one-dimensional arrays equals Length. The value is truncated
            // to short when written.
            int transformsDataLength = Data.transformsData.GetLength(0);
            writer.Write((short)transformsDataLength);
            for (int i = 0; i < transformsDataLength; i++)
            {
                writer.Write(Data.transformsData[i].Id);
                writer.Write(Data.transformsData[i].deltaPosition.x);
                writer.Write(Data.transformsData[i].deltaPosition.y);
                writer.Write(Data.transformsData[i].deltaPosition.z);
                writer.Write(Data.transformsData[i].rotation.x);
                writer.Write(Data.transformsData[i].rotation.y);
                writer.Write(Data.transformsData[i].rotation.z);
                writer.Write(Data.transformsData[i].scale);
            }
            int positionCorrectorDataLength = Data.positionCorrector.GetLength(0);
            writer.Write((short)positionCorrectorDataLength);

            for (int i = 0; i < positionCorrectorDataLength; i++)
            {
                writer.Write(Data.positionCorrector[i].Id);
                writer.Write(Data.positionCorrector[i].position.x);
                writer.Write(Data.positionCorrector[i].position.y);
                writer.Write(Data.positionCorrector[i].position.z);
                writer.Write(Data.positionCorrector[i].rotation.x);
                writer.Write(Data.positionCorrector[i].rotation.y);
                writer.Write(Data.positionCorrector[i].rotation.z);
                writer.Write(Data.positionCorrector[i].scale);
            }
            // The timestamp is written last, matching Read.
            writer.Write(Data.timeStamp);
        }

        public override void Clear()
        {
            // After Clear, Data is null. Write and Equals would then fail on this instance until
            // Data is set again.
            Data = null;
        }

        public override bool Equals(object obj)
        {
            var castObj = obj as ReplayDeformableTerrainParticlesData;
            
            if (ObjectUtil.IsNull(castObj))
            {
                return false;
            }

            // Only timestamps are compared. Two snapshots with the same timestamp count as equal
            // even if their particle arrays differ.
            if (castObj.Data.timeStamp != Data.timeStamp)
                return false;

            return true;
        }

    }

}
