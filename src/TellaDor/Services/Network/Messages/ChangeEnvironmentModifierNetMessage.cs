/*
 * Network message that names an environment modifier by its type and configuration id, sent as an
 * int followed by a string.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages {

    public class ChangeEnvironmentModifierNetMessage : BaseNetMessage {

        public EnvironmentUtils.ModifierType type;
        public string id;

        /// <summary>
        /// Builds the message from a live modifier; when its type resolves to Invalid, id stays
        /// null and only the type carries meaning.
        /// </summary>
        public ChangeEnvironmentModifierNetMessage(IModifierEnvironment modifier) {
            this.type = EnvironmentUtils.GetModifierType(modifier);
            if(!this.type.Equals(EnvironmentUtils.ModifierType.Invalid))
                this.id = modifier.ConfigurationId;
        }

        public ChangeEnvironmentModifierNetMessage(EnvironmentUtils.ModifierType modifierType, string modifierName) {
            this.type = modifierType;
            this.id = modifierName;
        }

        /// <summary>
        /// Reads in the same order Serialize writes: the int-cast type first, then the id string.
        /// </summary>
        public override void Deserialize(NetworkReader reader) { 
            type = (EnvironmentUtils.ModifierType) reader.ReadInt32();
            id = reader.ReadString();
        }

        public override void Serialize(NetworkWriter writer) {
            writer.Write((int) type);
            writer.Write(id);
        }
    }
}
