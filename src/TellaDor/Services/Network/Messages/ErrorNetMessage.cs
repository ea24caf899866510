/*
 * Sends one NetError code as a 16-bit integer, cast back to the enum on read.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class ErrorNetMessage : BaseNetMessage
    {
        public NetError errorId;

        public ErrorNetMessage()
        {
        }

        public ErrorNetMessage(NetError id)
        {
            errorId = id;
        }

        public override void Deserialize(NetworkReader reader)
        {
            errorId = (NetError) reader.ReadInt16();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short) errorId);
        }
    }
}
