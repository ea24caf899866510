using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Shared enums and the asset path used by the environment modifiers.
    /// </summary>
    public class EnvironmentParams
    {
        public static readonly string Path = "Assets/CommonTools/Environment/EnvironmentModifiers/Resources";

        public enum TCirculationDirection
        {
            RIGHT,
            LEFT
        }

        /// <summary>
        /// Time of the day configurable
        /// </summary>
        public enum TDaytime
        {
            DAY,
            DUSK,
            NIGHT,
            DAWN
            
        }

        /// <summary>
        /// Enum for define the directions
        /// </summary>
        public enum TDirection
        {
            NORTH,
            SOUTH,
            EAST,
            WEST
        }
        
        /// <summary>
        /// NONE is the first value, so it is included whenever the per-intensity lists are built
        /// from Enum.GetValues.
        /// </summary>
        public enum TIntensity
        {
            NONE,
            LOW,
            MODERATE,
            HIGH
        }

        /// <summary>
        /// Enum for define the possibles modifiers
        /// </summary>
        public enum TModifier
        {
            FOG,
            AQUAPLANING,
            OIL,
            DEGRADEDASPHALT,
            ICYADHERENCE
        }
        
        /// <summary>
        /// Enum for define the possibles modifiers
        /// </summary>
        public enum TModifiers
        {
            SUNNY,
            CLOUDY,
            AQUAPLANING,
            DEGRADED_ASPHALT,
            FOG,
            HAIL,
            ICY,
            OIL,
            RAINY,
            SNOW,
            WIND,
            NONE = 100,
            DAYTIME = 11,
            ICY_ADHERENCE = 12
        }

        public enum TVegetation
        {
            EUROPEAN,
            JUNGLE,
            ARABIAN
        }

        /// <summary>
        /// Enum for define the possibles weathers
        /// </summary>
        public enum TWeather
        {
            SUNNY,
            CLOUDY,
            RAINY,
            ICY,
            HAIL,
            SNOW,
        }
    }
}
