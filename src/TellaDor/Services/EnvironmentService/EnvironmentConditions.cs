/*
 * Holds the rule tables for environment conditions. They record which weather and road modifiers
 * clash, which modifiers are blocked by one already enabled, how string ids and enum values map
 * onto each other, and which daytimes, weathers and modifiers are allowed.
 * EnvironmentConditionsBridge prunes the per-instance allowed lists from a setting, while
 * IntensityDefault and TWeatherToTModifers are static and shared by every instance.
 * GetModifiersEnvironmentType turns an id into a TModifiers value, GetIncompatibleModifiersType
 * reads the clash table, and Validate checks a candidate modifier against those already enabled.
 */
using System.Collections.Generic;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;


namespace TellaDor.Services.EnvironmentService
{
    
    public class EnvironmentConditions
    {
        private const string LogTag = "EnvironmentService";
        
        /// <summary>
        /// Clash table keyed by modifier, and it works in one direction only. SUNNY lists FOG, but
        /// FOG's own list is empty, so a lookup reports only the clashes stored under the key asked
        /// about. A key with no entry, such as NONE, throws when read through
        /// GetIncompatibleModifiersType.
        /// </summary>
        public Dictionary<TModifiers, List<TModifiers>> IncompatibleModifiers { get; private set; } = new Dictionary<TModifiers, List<TModifiers>>()
        {
            {
                TModifiers.SUNNY, new List<TModifiers>(){TModifiers.CLOUDY, TModifiers.RAINY, TModifiers.ICY, TModifiers.HAIL, TModifiers.SNOW,TModifiers.FOG}
            },
            {
                TModifiers.CLOUDY, new List<TModifiers>(){TModifiers.SUNNY, TModifiers.RAINY, TModifiers.ICY, TModifiers.HAIL, TModifiers.SNOW}
            },
            {
                TModifiers.RAINY, new List<TModifiers>(){TModifiers.SUNNY, TModifiers.ICY, TModifiers.HAIL, TModifiers.SNOW, TModifiers.OIL}
            },
            {
                TModifiers.ICY, new List<TModifiers>(){TModifiers.SUNNY, TModifiers.RAINY, TModifiers.HAIL, TModifiers.SNOW,TModifiers.AQUAPLANING,TModifiers.OIL,TModifiers.DEGRADED_ASPHALT}
            },
            {
                TModifiers.HAIL, new List<TModifiers>(){TModifiers.SUNNY, TModifiers.RAINY, TModifiers.ICY, TModifiers.HAIL, TModifiers.SNOW,TModifiers.OIL,TModifiers.DEGRADED_ASPHALT}
            },
            {
                TModifiers.SNOW, new List<TModifiers>(){TModifiers.SUNNY, TModifiers.SNOW, TModifiers.RAINY, TModifiers.ICY, TModifiers.HAIL,TModifiers.OIL,TModifiers.DEGRADED_ASPHALT}
            },
            { TModifiers.FOG,new List<TModifiers>() },
            {TModifiers.WIND,new List<TModifiers>()},
            { TModifiers.AQUAPLANING, new List<TModifiers>(){TModifiers.OIL }},
            {TModifiers.OIL, new List<TModifiers>(){TModifiers.AQUAPLANING,TModifiers.DEGRADED_ASPHALT,TModifiers.ICY_ADHERENCE }},
            {TModifiers.DEGRADED_ASPHALT,new List<TModifiers>(){TModifiers.OIL, TModifiers.ICY_ADHERENCE}},
            {TModifiers.DAYTIME,new List<TModifiers>()},
            {TModifiers.ICY_ADHERENCE,new List<TModifiers>(){TModifiers.AQUAPLANING,TModifiers.OIL,TModifiers.DEGRADED_ASPHALT}}
        };

        /// <summary>
        /// Validate uses this table to reject a key modifier while any modifier in its list is
        /// enabled. For example, FOG is refused while SUNNY is enabled, and OIL while ICY is.
        /// Modifiers without an entry are never rejected.
        /// </summary>
        public Dictionary<TModifiers, List<TModifiers>> NotValidModifier { get;} = new Dictionary<TModifiers, List<TModifiers>>()
        {
            {
                TModifiers.FOG, new List<TModifiers>(){TModifiers.SUNNY}
            },
            {
                TModifiers.AQUAPLANING, new List<TModifiers>(){TModifiers.ICY}
            },
            {
                TModifiers.DEGRADED_ASPHALT, new List<TModifiers>(){TModifiers.ICY}
            },
            {
                TModifiers.ICY_ADHERENCE, new List<TModifiers>(){TModifiers.ICY}
            },
            {
                TModifiers.OIL, new List<TModifiers>(){TModifiers.ICY}
            }
        };

        /// <summary>
        /// Covers only the five modifiers that also exist as TModifier values; the TModifier names
        /// drop the underscore.
        /// </summary>
        public Dictionary<TModifiers, TModifier> TModifiersToTModifer { get;} = new Dictionary<TModifiers, TModifier>()
        {
            {
                TModifiers.FOG, TModifier.FOG
            },
            {
                TModifiers.AQUAPLANING, TModifier.AQUAPLANING
            },
            {
                TModifiers.DEGRADED_ASPHALT, TModifier.DEGRADEDASPHALT
            },
            {
                TModifiers.ICY_ADHERENCE, TModifier.ICYADHERENCE
            },
            {
                TModifiers.OIL, TModifier.OIL
            },
        };

        /// <summary>
        /// The lookup is case-sensitive. DAY, DUSK, DAWN and NIGHT all map to DAYTIME, so the
        /// specific time cannot be recovered from the result. DEGRADEDASPHALT and ICYADHERENCE have
        /// no underscore, unlike their enum names.
        /// </summary>
        public Dictionary<string, TModifiers> IdToModifiersType { get; private set;} = new Dictionary<string, TModifiers>()
        {
         
            {
                "SUNNY", TModifiers.SUNNY
            },
            {
                "CLOUDY", TModifiers.CLOUDY
            },
            {
                "RAINY", TModifiers.RAINY
            },
            {
                "SNOW", TModifiers.SNOW
            },
            {
                "ICY", TModifiers.ICY
            },
            {
                "HAIL", TModifiers.HAIL
            },
            {
                "FOG", TModifiers.FOG
            },
            {
                "WIND", TModifiers.WIND
            },
            {
                "AQUAPLANING", TModifiers.AQUAPLANING
            },
            {
                "OIL", TModifiers.OIL
            },
            {
                "DEGRADEDASPHALT", TModifiers.DEGRADED_ASPHALT
            },
            {
                "DAY", TModifiers.DAYTIME
            },
            {
                "DUSK", TModifiers.DAYTIME
            },
            {
                "DAWN", TModifiers.DAYTIME
            },
            {
                "NIGHT", TModifiers.DAYTIME
            },
            {
                "ICYADHERENCE", TModifiers.ICY_ADHERENCE
            }
        };

        /// <summary>
        /// Starts with all four daytimes. EnvironmentConditionsBridge removes the entries a setting
        /// disallows, and nothing here adds them back.
        /// </summary>
        public List<TDaytime> DaytimeAllowed { get; } = new List<TDaytime>()
        {
            TDaytime.DAY,
            TDaytime.DUSK,
            TDaytime.NIGHT,
            TDaytime.DAWN,
        };

        /// <summary>
        /// Holds all six weathers at construction and is narrowed the same way as DaytimeAllowed.
        /// </summary>
        public List<TWeather> WeatherAllowed { get; } = new List<TWeather>()
        {
            TWeather.SUNNY,
            TWeather.CLOUDY,
            TWeather.RAINY,
            TWeather.ICY,
            TWeather.HAIL,
            TWeather.SNOW,
        };

        /// <summary>
        /// Holds all five modifiers at construction and is narrowed the same way as DaytimeAllowed.
        /// </summary>
        public List<TModifier> ModifierAllowed { get;} = new List<TModifier>()
        {
            TModifier.AQUAPLANING,
            TModifier.DEGRADEDASPHALT,
            TModifier.FOG,
            TModifier.OIL,
            TModifier.ICYADHERENCE
        };
        /// <summary>
        /// Lists RAINY, HAIL and SNOW; no method in this class reads it.
        /// </summary>
        public List<TWeather> ModifiersNotAllowedCeiling { get; } = new List<TWeather>()
        {
            TWeather.RAINY,
            TWeather.HAIL,
            TWeather.SNOW
        };

        /// <summary>
        /// Only ICY is listed.
        /// </summary>
        public List<TWeather> WeathersNotAllowedDeformableSurface { get; } = new List<TWeather>()
        {
            TWeather.ICY,
        };

        /// <summary>
        /// Every modifier in ModifierAllowed except FOG.
        /// </summary>
        public List<TModifier> ModifiersNotAllowedDeformableSurface { get; } = new List<TModifier>()
        {
            TModifier.AQUAPLANING,
            TModifier.DEGRADEDASPHALT,
            TModifier.OIL,
            TModifier.ICYADHERENCE,
        };

        /// <summary>
        /// Shared by all instances. RAINY, HAIL and SNOW offer LOW, MODERATE and HIGH, while SUNNY,
        /// CLOUDY and ICY offer only NONE.
        /// </summary>
        public static Dictionary<TWeather,List<TIntensity>> IntensityDefault { get; } = new Dictionary<TWeather, List<TIntensity>>()
        {
           {TWeather.SUNNY, new List<TIntensity>(){TIntensity.NONE}},
           {TWeather.CLOUDY, new List<TIntensity>(){TIntensity.NONE}},
           {TWeather.RAINY, new List<TIntensity>(){TIntensity.LOW,TIntensity.MODERATE,TIntensity.HIGH}},
           {TWeather.HAIL, new List<TIntensity>(){TIntensity.LOW,TIntensity.MODERATE,TIntensity.HIGH}},
           {TWeather.SNOW, new List<TIntensity>(){TIntensity.LOW,TIntensity.MODERATE,TIntensity.HIGH}},
           {TWeather.ICY, new List<TIntensity>(){TIntensity.NONE}},
        };

        /// <summary>
        /// Shared by all instances; maps each of the six weathers to the TModifiers value with the
        /// same name.
        /// </summary>
        public static Dictionary<TWeather, TModifiers> TWeatherToTModifers { get; } = new Dictionary<TWeather, TModifiers>()
        {
            {TWeather.SUNNY,TModifiers.SUNNY},
            {TWeather.CLOUDY,TModifiers.CLOUDY},
            {TWeather.RAINY,TModifiers.RAINY},
            {TWeather.HAIL,TModifiers.HAIL},
            {TWeather.SNOW,TModifiers.SNOW},
            {TWeather.ICY,TModifiers.ICY},
        };


        /// <summary>
        /// An unknown id logs an error with the id and yields NONE instead of throwing; a null id
        /// still throws from ContainsKey.
        /// </summary>
        public TModifiers GetModifiersEnvironmentType(string id)
        {
            if (IdToModifiersType.ContainsKey(id))
            {
                return IdToModifiersType[id];
            }
            
            UnityEngine.Debug.LogError(LogTag + "No existe el modificador con la siguiente clave " + id);
            return TModifiers.NONE;
        }

        /// <summary>
        /// Returns the stored list itself, so changes the caller makes alter the table. A key
        /// without an entry throws KeyNotFoundException.
        /// </summary>
        public List<TModifiers> GetIncompatibleModifiersType(TModifiers id)
        {
            return IncompatibleModifiers[id];
        }

        /// <summary>
        /// Returns false only when the modifier has an entry in NotValidModifier and one of its
        /// listed blockers is a key in modifiersEnabled. A null dictionary counts as nothing
        /// enabled. For example, AQUAPLANING returns false when RAINY and ICY are enabled, and true
        /// when only RAINY is.
        /// </summary>
        public bool Validate(TModifiers modifierType,Dictionary<TModifiers, IModifierEnvironment> modifiersEnabled)
        {
            if (!NotValidModifier.ContainsKey(modifierType))
            {
                return true;
            }

            
            var modifiersNotValid  = NotValidModifier[modifierType];
            if (ObjectUtil.IsNull(modifiersNotValid))
            {
                return true;
            }
            
            if (ObjectUtil.IsNull(modifiersEnabled))
            {
                return true;
            }

            for (int i = 0; i < modifiersNotValid.Count; i++)
            {
                if (modifiersEnabled.ContainsKey(modifiersNotValid[i]))
                {
                    return false;
                }
            }
            
            
            return true;
        }
        /// <summary>
        /// The finalizer empties and nulls the id table and the clash table; the other tables are
        /// left to the garbage collector.
        /// </summary>
        ~EnvironmentConditions()
        {
            if (!ObjectUtil.IsNull(IdToModifiersType))
            {
                IdToModifiersType.Clear();
                IdToModifiersType = null;   
            }

            if (!ObjectUtil.IsNull(IncompatibleModifiers))
            {
                IncompatibleModifiers.Clear();
                IncompatibleModifiers = null;   
            }

          
        }

    }
}
