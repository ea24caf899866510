/*
 * Sends one 32-bit int in the value field, written and read back unchanged.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class IntNetMessage : BaseNetMessage
    {
        public int value;

        public IntNetMessage()
        {
        }

        public IntNetMessage(int value)
        {
            this.value = value;
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }
    }
}
