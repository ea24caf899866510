using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages {

    public class UnloadZonesStatusNetMessage : BaseNetMessage {

        public UnloadZonesStatusData Data { get; set; }

        public UnloadZonesStatusNetMessage() {

            Data = new UnloadZonesStatusData();
        }

        ~UnloadZonesStatusNetMessage() {

            Data.zonesData = null;
            Data = null;
        }

        #region UnityEngine.Networking.MessageBase

        public override void Serialize(NetworkWriter writer) {
            try {
                var maxTransforms = Data.zonesData.GetLength(0);
                // The zone count goes out as an Int16, and each zone is an Int32 id followed by a
                // float value.
                writer.Write((short) maxTransforms);

                for (var i = 0; i < maxTransforms; i++) {
                    writer.Write(Data.zonesData[i].id);
                    writer.Write(Data.zonesData[i].value);
                }
            }
            catch (System.Exception) {
                throw;
            }
        }

        public override void Deserialize(NetworkReader reader) {

            // A negative count read here makes the array allocation throw.
            var maxTransforms = reader.ReadInt16();
            var transforms = new UnloadZonesStatusData.ZoneData[maxTransforms];
            for (var i = 0; i < maxTransforms; i++) {
                transforms[i].id = reader.ReadInt32();
                transforms[i].value = reader.ReadSingle();
            }
            Data.zonesData = transforms;
        }
        #endregion
    }
}
