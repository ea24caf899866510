/*
 * Answers a spawn with the int request id and the spawned object's network id. requestId is the
 * same kind of field SpawnRequestNetMessage carries.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class SpawnResponseNetMessage : BaseNetMessage
    {
        public int requestId;
        public NetworkInstanceId instanceId;

        public SpawnResponseNetMessage()
        {
        }

        public SpawnResponseNetMessage(int callbackId, NetworkInstanceId instanceId)
        {
            // The constructor's callbackId argument is stored as requestId.
            requestId = callbackId;
            this.instanceId = instanceId;
        }

        public override void Deserialize(NetworkReader reader)
        {
            requestId = reader.ReadInt32();
            instanceId = reader.ReadNetworkId();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(requestId);
            writer.Write(instanceId);
        }
    }
}
