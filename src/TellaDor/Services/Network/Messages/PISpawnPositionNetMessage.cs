/*
 * Sends a spawn pose: a Vector3 position as three floats, then a Quaternion rotation as four
 * floats, 28 bytes in total. Both are read back in the same order.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class PISpawnPositionNetMessage : BaseNetMessage
    {
        public Vector3 position;
        public Quaternion rotation;

        public PISpawnPositionNetMessage()
        {
        }

        public PISpawnPositionNetMessage(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public override void Deserialize(NetworkReader reader)
        {
            position = reader.ReadVector3();
            rotation = reader.ReadQuaternion();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(position);
            writer.Write(rotation);
        }
    }
}
