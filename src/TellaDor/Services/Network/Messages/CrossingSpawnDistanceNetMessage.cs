/*
 * Sends a single float distance: Serialize writes it as four bytes and Deserialize reads it back
 * with ReadSingle.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class CrossingSpawnDistanceNetMessage : BaseNetMessage
    {
        public float distance;

        public CrossingSpawnDistanceNetMessage()
        {
        }

        public CrossingSpawnDistanceNetMessage(float distance)
        {
            this.distance = distance;
        }

        public override void Deserialize(NetworkReader reader)
        {
            distance = reader.ReadSingle();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(distance);
        }
    }
}
