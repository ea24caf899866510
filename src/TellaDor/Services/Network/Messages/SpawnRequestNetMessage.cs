/*
 * Asks for an asset to be spawned. The wire layout is the int request id, the asset's
 * NetworkHash128, then the asset name string. This differs from the constructor's argument order,
 * but both methods follow it.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class SpawnRequestNetMessage : BaseNetMessage
    {
        public int requestId;
        public string assetName;
        public NetworkHash128 assetId;

        public SpawnRequestNetMessage()
        {
        }

        public SpawnRequestNetMessage(int requestId, string assetName, NetworkHash128 assetId)
        {
            this.requestId = requestId;
            this.assetName = assetName;
            this.assetId = assetId;
        }

        public override void Deserialize(NetworkReader reader)
        {
            requestId = reader.ReadInt32();
            assetId = reader.ReadNetworkHash128();
            // Read last because Serialize writes the name after the hash.
            assetName = reader.ReadString();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(requestId);
            writer.Write(assetId);
            writer.Write(assetName);
        }
    }
}
