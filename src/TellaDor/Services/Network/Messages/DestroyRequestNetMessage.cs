/*
 * Asks for an object to be destroyed by sending its NetworkIdentity. The UNet writer sends the
 * object's network id, and the reader turns that id back into the matching identity on the
 * receiving side.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class DestroyRequestNetMessage : BaseNetMessage
    {
        public NetworkIdentity identity;

        public DestroyRequestNetMessage()
        {
        }

        public DestroyRequestNetMessage(NetworkIdentity identity)
        {
            this.identity = identity;
        }

        public override void Deserialize(NetworkReader reader)
        {
            identity = reader.ReadNetworkIdentity();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(identity);
        }
    }
}
