/*
 * Base network message with an empty payload: Serialize writes nothing and Deserialize reads
 * nothing, so subclasses override both to carry their own fields.
 */
using UnityEngine.Networking;
using UnityEngine.Video;

namespace TellaDor.Services.Network.Messages {
    public class BaseNetMessage : MessageBase {

        public BaseNetMessage() {
        }

        #region UnityEngine.Networking.MessageBase

        public override void Serialize(NetworkWriter writer) {
            return;
        }

        public override void Deserialize(NetworkReader reader) {
            return;
        }
        #endregion

    }
}
