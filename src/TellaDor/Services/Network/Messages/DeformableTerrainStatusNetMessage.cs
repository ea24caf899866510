/*
 * Network message carrying a compressed vertex array as a 16-bit count followed by one Int32 per
 * entry.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages {

    public class DeformableTerrainStatusNetMessage : BaseNetMessage {

        public DeformableTerrainStatusData Data { get; set; }

        /// <summary>
        /// Data is created here so Deserialize can fill it on a freshly constructed message.
        /// </summary>
        public DeformableTerrainStatusNetMessage() {

            Data = new DeformableTerrainStatusData();
        }

        ~DeformableTerrainStatusNetMessage() {

            Data.VertexesCompressed = null;
            Data = null;
        }

        #region UnityEngine.Networking.MessageBase

        public override void Serialize(NetworkWriter writer) {
            try {
                // The count goes out as a short to match ReadInt16 on the reading side; for
                // example three vertexes take 2 + 3×4 = 14 bytes.
                var maxVertexes = Data.VertexesCompressed.GetLength(0);
                writer.Write((short) maxVertexes);

                for (var i = 0; i < maxVertexes; i++) {
                    writer.Write(Data.VertexesCompressed[i]);
                }
            }
            catch (System.Exception) {
                throw;
            }
        }

        public override void Deserialize(NetworkReader reader) {

            var maxVertexes = reader.ReadInt16();
            // A count of zero yields an empty array, not null.
            var vertexesRead = new int[maxVertexes];

            for (var i = 0; i < maxVertexes; i++) {
                vertexesRead[i] = reader.ReadInt32();
            }
            Data.VertexesCompressed = vertexesRead;
        }
        #endregion
    }
}
