/*
 * Serialize writes the single value field and Deserialize reads it back with ReadBoolean. The
 * constructor argument goes straight into value.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// This message is a generic for sending a bool.
    /// </summary>
    public class SingleBoolNetMessage : BaseNetMessage
    {
        public bool value;

        public SingleBoolNetMessage()
        {
        }

        public SingleBoolNetMessage(bool distance)
        {
            value = distance;
        }

        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadBoolean();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
        }
    }
}
