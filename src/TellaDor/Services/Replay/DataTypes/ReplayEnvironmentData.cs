/*
 * Captures five environment settings and a map of modifier flags. These are copied from another
 * instance, taken from an IEnvironmentConfiguration, or read from the stream. The binary form is
 * five 16-bit enum values, then a 16-bit entry count, then one 16-bit key plus a one-byte flag per
 * entry, and Read and Write must keep this order. Equals compares the five settings first and then
 * the map entry by entry.
 */
using TellaDor.Services.EnvironmentService;
using System.Collections.Generic;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnvironmentData : ReplayBaseData
    {
        public EnvironmentParams.TDaytime Daytime { get; private set; }
        public EnvironmentParams.TWeather Weather { get; private set; }
        public EnvironmentParams.TIntensity Intensity { get; private set; }
        public EnvironmentParams.TIntensity IntensityWind { get; private set; }
        public EnvironmentParams.TDirection DirectionWind { get; private set; }
        /// <summary>
        /// The property is get-only and created here. The constructors replace it, while Read and
        /// Clear only empty and refill the same dictionary.
        /// </summary>
        public Dictionary<EnvironmentParams.TModifier, bool> CurrentModifierEventsState { get; } =
            new Dictionary<EnvironmentParams.TModifier, bool>();
        
        public ReplayEnvironmentData()
        { }

        public ReplayEnvironmentData(ReplayEnvironmentData replayEnvironmentData)
        {
            Daytime = replayEnvironmentData.Daytime;
            Weather = replayEnvironmentData.Weather;
            Intensity = replayEnvironmentData.Intensity;
            IntensityWind = replayEnvironmentData.IntensityWind;
            DirectionWind = replayEnvironmentData.DirectionWind;

            // A new dictionary is filled entry by entry, so later edits to the source instance's
            // map do not show up in this copy.
            CurrentModifierEventsState = new Dictionary<EnvironmentParams.TModifier, bool>();

            foreach (KeyValuePair<EnvironmentParams.TModifier, bool> modifierEvent in replayEnvironmentData.CurrentModifierEventsState)
            {
                CurrentModifierEventsState.Add(modifierEvent.Key, modifierEvent.Value);
            }
        }

        public ReplayEnvironmentData(IEnvironmentConfiguration envConfig)
        {
            Daytime = envConfig.CurrentDaytime;
            Weather = envConfig.CurrentWeather;
            Intensity = envConfig.CurrentIntensity;
            IntensityWind = envConfig.CurrentIntensityWind;
            DirectionWind = envConfig.CurrentDirectionWind;

            // Entries are copied out of the configuration's map rather than keeping a reference to
            // it, so the record freezes the state at construction time.
            CurrentModifierEventsState = new Dictionary<EnvironmentParams.TModifier, bool>();

            foreach (KeyValuePair<EnvironmentParams.TModifier, bool> modifierEvent in envConfig.CurrentModifierEventsState)
            {
                CurrentModifierEventsState.Add(modifierEvent.Key, modifierEvent.Value);
            }
        }
        
        public override void Read(BinaryReader reader)
        {
            // Each enum is read from two bytes, in exactly the order Write emits them.
            Daytime = (EnvironmentParams.TDaytime)reader.ReadInt16();
            Weather = (EnvironmentParams.TWeather)reader.ReadInt16();
            Intensity = (EnvironmentParams.TIntensity)reader.ReadInt16();
            IntensityWind = (EnvironmentParams.TIntensity)reader.ReadInt16();
            DirectionWind = (EnvironmentParams.TDirection)reader.ReadInt16();

            // The map is cleared first so that reading into a reused instance neither keeps old
            // entries nor makes Add throw on a duplicate key.
            CurrentModifierEventsState.Clear();

            // This is the count prefix. With two entries, the block after the five enums is 2 +
            // 2*3 = 8 bytes, making the whole record 18 bytes.
            short modifierEventCount = reader.ReadInt16();
            for (int i = 0; i < modifierEventCount; i++)
            {
                // Arguments are evaluated left to right, so the key's two bytes are read before
                // its flag byte, matching Write. A key repeated in the stream would make Add
                // throw.
                CurrentModifierEventsState.Add(
                    (EnvironmentParams.TModifier)reader.ReadInt16(),
                    reader.ReadBoolean());
            }
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((short)Daytime);
            writer.Write((short)Weather);
            writer.Write((short)Intensity);
            writer.Write((short)IntensityWind);
            writer.Write((short)DirectionWind);

            // The count is written before the pairs so Read knows how many to consume.
            writer.Write((short)CurrentModifierEventsState.Count);

            foreach (KeyValuePair<EnvironmentParams.TModifier, bool> modifierEvent in CurrentModifierEventsState)
            {
                writer.Write((short)modifierEvent.Key);
                writer.Write(modifierEvent.Value);
            }
        }

        public override bool Equals(object obj)
        {
            ReplayEnvironmentData castObj = obj as ReplayEnvironmentData;

            if (castObj.Daytime != Daytime)
            {
                return false;
            }

            if (castObj.Weather != Weather)
            {
                return false;
            }

            if (castObj.Intensity != Intensity)
            {
                return false;
            }

            if (castObj.IntensityWind != IntensityWind)
            {
                return false;
            }

            if (castObj.DirectionWind != DirectionWind)
            {
                return false;
            }

            // Counts must match; each key of this instance is then looked up in obj.
            if (castObj.CurrentModifierEventsState.Count != CurrentModifierEventsState.Count)
            {
                return false;
            }

            // Keys in a dictionary are unique. So once the counts are equal, finding every key of
            // this map in obj with the same flag means both maps hold the same pairs.
            foreach (KeyValuePair<EnvironmentParams.TModifier, bool> modifierEvent in CurrentModifierEventsState)
            {
                if (!castObj.CurrentModifierEventsState.TryGetValue(modifierEvent.Key, out bool otherValue) || otherValue != modifierEvent.Value)
                {
                    return false;
                }

            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
            // Only the modifier map is emptied; the five enum settings keep their values.
            if (ObjectUtil.IsNull(CurrentModifierEventsState))
            {
                return;
            }

            CurrentModifierEventsState.Clear();
        }
    }
}
