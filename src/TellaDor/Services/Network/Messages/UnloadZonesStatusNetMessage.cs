/*
 * Network message carrying per-zone pairs of an int id and a float value, prefixed by a 16-bit
 * zone count.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages {

    public class UnloadZonesStatusNetMessage : BaseNetMessage {

        public UnloadZonesStatusData Data { get; set; }

        public UnloadZonesStatusNetMessage() {

            // Created up front so Deserialize has a Data object to fill.
            Data = new UnloadZonesStatusData();
        }

        ~UnloadZonesStatusNetMessage() {

            Data.zonesData = null;
            Data = null;
        }

        #region UnityEngine.Networking.MessageBase

        public override void Serialize(NetworkWriter writer) {
            try {
                // Wire layout is the short count, then id and value per zone; two zones take 2 +
                // 2×(4+4) = 18 bytes.
                var zoneCount = Data.zonesData.GetLength(0);
                writer.Write((short) zoneCount);

                for (var i = 0; i < zoneCount; i++) {
                    writer.Write(Data.zonesData[i].id);
                    writer.Write(Data.zonesData[i].value);
                }
            }
            catch (System.Exception) {
                throw;
            }
        }

        public override void Deserialize(NetworkReader reader) {

            var zoneCount = reader.ReadInt16();
            // ZoneData elements are written through zones[i], which relies on them being value
            // types; a zero count gives an empty array.
            var zones = new UnloadZonesStatusData.ZoneData[zoneCount];
            for (var i = 0; i < zoneCount; i++) {
                zones[i].id = reader.ReadInt32();
                zones[i].value = reader.ReadSingle();
            }
            Data.zonesData = zones;
        }
        #endregion
    }
}
