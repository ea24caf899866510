/*
 * Sends one integer action id as a 32-bit int, read back unchanged.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class PIEventNetMessage : BaseNetMessage
    {
        public int actionId;

        public PIEventNetMessage()
        {
        }

        public PIEventNetMessage(int input)
        {
            actionId = input;
        }

        public override void Deserialize(NetworkReader reader)
        {
            actionId = reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(actionId);
        }
    }
}
