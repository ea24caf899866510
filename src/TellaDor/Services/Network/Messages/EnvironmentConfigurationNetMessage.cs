/*
 * Sends a snapshot of the environment state. Five enums (daytime, weather, intensity, wind
 * direction, wind intensity) are written as shorts. They are followed by a short count and one
 * (short key, boolean) pair per modifier event. Example: two modifier entries take 10 + 2 + 2 × 3
 * = 18 bytes. The configuration constructor fills the properties from an
 * IEnvironmentConfiguration.
 */
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class EnvironmentConfigurationNetMessage : BaseNetMessage
    {
        public TDaytime Daytime { get; private set; }
        public TWeather Weather { get; private set; }
        public TIntensity Intensity { get; private set; }
        public TDirection DirectionWind { get; private set; }
        public TIntensity IntensityWind { get; private set; }
        public Dictionary<TModifier, bool> CurrentModifierEventsState { get; } = new Dictionary<TModifier, bool>();


        public EnvironmentConfigurationNetMessage()
        {
            CurrentModifierEventsState = new Dictionary<TModifier, bool>();
        }

        public EnvironmentConfigurationNetMessage(IEnvironmentConfiguration environmentConfig)
        {
            Daytime = environmentConfig.CurrentDaytime;
            Weather = environmentConfig.CurrentWeather;
            Intensity = environmentConfig.CurrentIntensity;
            DirectionWind = environmentConfig.CurrentDirectionWind;
            IntensityWind = environmentConfig.CurrentIntensityWind;
            // The dictionary reference is assigned directly, so this message and the configuration
            // hold the same dictionary object.
            CurrentModifierEventsState = environmentConfig.CurrentModifierEventsState;
        }

        public override void Deserialize(NetworkReader reader)
        {
            Daytime = (TDaytime) reader.ReadInt16();
            Weather = (TWeather) reader.ReadInt16();
            Intensity = (TIntensity) reader.ReadInt16();
            DirectionWind = (TDirection) reader.ReadInt16();
            IntensityWind = (TIntensity) reader.ReadInt16();

            // Empties whatever dictionary the property currently holds before refilling it, so a
            // reused instance does not mix old and new events.
            CurrentModifierEventsState.Clear();
            short totalEvents = reader.ReadInt16();
            for (int i = 0; i < totalEvents; i++)
                CurrentModifierEventsState.Add((TModifier) reader.ReadInt16(), reader.ReadBoolean());
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short) Daytime);
            writer.Write((short) Weather);
            writer.Write((short) Intensity);
            writer.Write((short)DirectionWind);
            writer.Write((short)IntensityWind);

            // The entry count is written first so Deserialize knows how many key/value pairs
            // follow.
            writer.Write((short) CurrentModifierEventsState.Count);
            foreach (KeyValuePair<TModifier, bool> kVP in CurrentModifierEventsState)
            {
                writer.Write((short) kVP.Key);
                writer.Write(kVP.Value);
            }
        }
    }
}
