/*
 * Network message carrying compressed particle transforms in three blocks: a short-counted list of
 * per-particle deltas, a short-counted list of position correctors, and a float timestamp.
 * Deserialize reads these blocks in the exact order and widths Serialize writes them, so a field
 * added to one side must be added to the other at the same position.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages {

    public class ParticlesDataNetMessage : BaseNetMessage {

        public ParticlesData Data { get; set; }

        /// <summary>
        /// Data is allocated here so Deserialize can assign its arrays straight away.
        /// </summary>
        public ParticlesDataNetMessage() {
            Data = new ParticlesData();
        }

        ~ParticlesDataNetMessage() {

            Data.transformsData = null;
            Data.positionCorrector = null;
            Data.timeStamp = 0f;
            Data = null;
        }

        #region UnityEngine.Networking.MessageBase

        /// <summary>
        /// When Id is a short, one delta and one corrector take 2 + (2+7) + 2 + (2+12+4) + 4 = 33
        /// bytes.
        /// </summary>
        public override void Serialize(NetworkWriter writer) {
            try {
                // Each delta goes out as Id, three delta position components, three rotation
                // components and scale; the reader takes Id as Int16 and the other seven as single
                // bytes, so those field types must keep selecting the matching writer overloads.
                var maxTransforms = Data.transformsData.GetLength(0);
                writer.Write((short) maxTransforms);
                for (var i = 0; i < maxTransforms; i++) {
                    writer.Write(Data.transformsData[i].Id);
                    writer.Write(Data.transformsData[i].deltaPosition.x);
                    writer.Write(Data.transformsData[i].deltaPosition.y);
                    writer.Write(Data.transformsData[i].deltaPosition.z);
                    writer.Write(Data.transformsData[i].rotation.x);
                    writer.Write(Data.transformsData[i].rotation.y);
                    writer.Write(Data.transformsData[i].rotation.z);
                    writer.Write(Data.transformsData[i].scale);
                }

                // Correctors differ from deltas by carrying a full position as three floats, while
                // rotation and scale stay single bytes.
                var maxPositionCorrector = Data.positionCorrector.GetLength(0);
                writer.Write((short) maxPositionCorrector);
                for (var i = 0; i < maxPositionCorrector; i++) {
                    writer.Write(Data.positionCorrector[i].Id);
                    writer.Write(Data.positionCorrector[i].position.x);
                    writer.Write(Data.positionCorrector[i].position.y);
                    writer.Write(Data.positionCorrector[i].position.z);
                    writer.Write(Data.positionCorrector[i].rotation.x);
                    writer.Write(Data.positionCorrector[i].rotation.y);
                    writer.Write(Data.positionCorrector[i].rotation.z);
                    writer.Write(Data.positionCorrector[i].scale);
                }

                // The timestamp comes last, after both counted blocks.
                writer.Write(Data.timeStamp);
            }
            catch (System.Exception) {
                throw;
            }
        }

        public override void Deserialize(NetworkReader reader) {

            var maxTransforms = reader.ReadInt16();
            // Filling fields through transforms[i] relies on these being value types, since a new
            // array of a class type would hold nulls.
            var transforms = new TransformDataCompressor.CompressedTransformsData[maxTransforms];
            for (var i = 0; i < maxTransforms; i++) {
                transforms[i].Id = reader.ReadInt16();
                transforms[i].deltaPosition.x = reader.ReadByte();
                transforms[i].deltaPosition.y = reader.ReadByte();
                transforms[i].deltaPosition.z = reader.ReadByte();
                transforms[i].rotation.x = reader.ReadByte();
                transforms[i].rotation.y = reader.ReadByte();
                transforms[i].rotation.z = reader.ReadByte();
                transforms[i].scale = reader.ReadByte();
            }

            Data.transformsData = transforms;


            var maxPositionCorrector = reader.ReadInt16();
            var positionCorrector = new TransformDataCompressor.PositionTransformDataCorrector[maxPositionCorrector];
            for (var i = 0; i < maxPositionCorrector; i++) {
                positionCorrector[i].Id = reader.ReadInt16();
                positionCorrector[i].position.x = reader.ReadSingle();
                positionCorrector[i].position.y = reader.ReadSingle();
                positionCorrector[i].position.z = reader.ReadSingle();
                positionCorrector[i].rotation.x = reader.ReadByte();
                positionCorrector[i].rotation.y = reader.ReadByte();
                positionCorrector[i].rotation.z = reader.ReadByte();
                positionCorrector[i].scale = reader.ReadByte();
            }

            // Only the read order must match the writer; storing the timestamp before the
            // correctors in Data makes no difference.
            Data.timeStamp = reader.ReadSingle();
            Data.positionCorrector = positionCorrector;
        }
        #endregion
    }
}
