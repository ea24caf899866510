/*
 * Sends one NetworkInstanceId, which the UNet reader and writer transfer as the object's network
 * id.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class NetIdentityNetMessage : BaseNetMessage
    {
        public NetworkInstanceId instanceId;

        public NetIdentityNetMessage()
        {
        }

        public NetIdentityNetMessage(NetworkInstanceId instanceId)
        {
            this.instanceId = instanceId;
        }

        public override void Deserialize(NetworkReader reader)
        {
            instanceId = reader.ReadNetworkId();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(instanceId);
        }
    }
}
