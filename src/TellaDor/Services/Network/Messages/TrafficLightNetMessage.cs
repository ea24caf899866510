/*
 * Sends four 32-bit ints in a fixed order: the light id, the active LightType as an int, timer and
 * rotX, 16 bytes in total.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// MultiClient traffic Light for a specific traffic light scene object
    /// </summary>
    public class TrafficLightNetMessage : BaseNetMessage {
        public TSTrafficLight.LightType lightOn;
        public int trafficLightId;
        public int timer;
        public int rotX;

        public TrafficLightNetMessage()
        {
        }

        public TrafficLightNetMessage(int id, TSTrafficLight.LightType lightOn, int timer, int rotX)
        {
            this.lightOn = lightOn;
            trafficLightId = id;
            this.timer = timer;
            this.rotX = rotX;
        }

        public override void Deserialize(NetworkReader reader)
        {
            trafficLightId = reader.ReadInt32();
            // The int is cast back to TSTrafficLight.LightType, so both ends need the same enum
            // numbering.
            lightOn = (TSTrafficLight.LightType) reader.ReadInt32();
            timer = reader.ReadInt32();
            rotX = reader.ReadInt32();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(trafficLightId);
            writer.Write((int)lightOn);
            writer.Write(timer);
            writer.Write(rotX);
        }
    }
}
