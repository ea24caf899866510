/*
 * Sends one TWeather value: Serialize narrows it to a 16-bit integer and Deserialize casts that
 * short back, so sender and receiver need the same numeric enum values.
 */
using TellaDor.Services.EnvironmentService;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class ChangeEnvironmentWeatherNetMessage : BaseNetMessage
    {
        public TWeather modifierType;

        public ChangeEnvironmentWeatherNetMessage()
        {
        }

        public ChangeEnvironmentWeatherNetMessage(TWeather type)
        {
            modifierType = type;
        }

        public override void Deserialize(NetworkReader reader)
        {
            modifierType = (TWeather) reader.ReadInt16();
        }

        public override void Serialize(NetworkWriter writer)
        {
            // Enum values outside the short range (-32768 to 32767) would be cut down by this
            // cast.
            writer.Write((short) modifierType);
        }
    }
}
