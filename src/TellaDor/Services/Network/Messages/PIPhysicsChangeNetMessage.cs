/*
 * Sends a requested physics state and a validation flag as two booleans. They are written after
 * whatever the base class writes.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class PIPhysicsChangeNetMessage : BaseNetMessage
    {
        public bool nextStatus;
        public bool validated;

        public PIPhysicsChangeNetMessage()
        {
        }

        public PIPhysicsChangeNetMessage(bool nextStatus, bool validated)
        {
            this.nextStatus = nextStatus;
            this.validated = validated;
        }

        #region Serialize and Deserialize

        public override void Deserialize(NetworkReader reader)
        {
            // The base part is read first, mirroring Serialize. Changing the order on one side
            // only would misread the two flags.
            base.Deserialize(reader);
            nextStatus = reader.ReadBoolean();
            validated = reader.ReadBoolean();
        }

        public override void Serialize(NetworkWriter writer)
        {
            base.Serialize(writer);
            writer.Write(nextStatus);
            writer.Write(validated);
        }

        #endregion
    }
}
