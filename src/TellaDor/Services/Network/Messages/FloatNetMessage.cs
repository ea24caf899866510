/*
 * Sends one float in the value field as a four-byte single, read back with ReadSingle.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class FloatNetMessage : BaseNetMessage
    {
        public float value;

        public FloatNetMessage()
        {
        }

        public FloatNetMessage(float distance)
        {
            value = distance;
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadSingle();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }
    }
}
