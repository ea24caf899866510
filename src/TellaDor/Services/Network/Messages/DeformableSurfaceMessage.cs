/*
 * Sends an on/off flag together with a ThicknessSnowMode. The flag goes out as one boolean and the
 * mode as a 32-bit int, read back in the same order.
 */
using UnityEngine.Networking;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Network.Messages
{
    public class DeformableSurfaceMessage : BaseNetMessage
    {
        public bool value;
        public ThicknessSnowMode thicknessSnowMode;
        public DeformableSurfaceMessage()
        { }
        public DeformableSurfaceMessage(bool enable, ThicknessSnowMode thickness)
        {
            value = enable;
            thicknessSnowMode = thickness;
        }
        public override void Deserialize(NetworkReader reader)
        {
            value = reader.ReadBoolean();
            // The int read here is cast back to the enum, so both ends must share the same
            // ThicknessSnowMode numbering.
            thicknessSnowMode = (ThicknessSnowMode)reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(value);
            writer.Write((int)thicknessSnowMode);
        }
    }
}
