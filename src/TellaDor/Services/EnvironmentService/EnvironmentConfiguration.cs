/*
 * Exposes the current environment state through IEnvironmentConfiguration. Every Current...
 * property forwards to a single EnvironmentConfigurationParams instance, held alongside a
 * dictionary of the enabled modifier objects keyed by type. The copy constructor builds the params
 * from another configuration, and ApplyOverrideConfiguration overwrites every field from a params
 * object. CurrentModifierEvents, ModifiersApplied, GetTypesEnabled and GetModifiersEnabled rebuild
 * their lists from the two dictionaries on each read.
 */
using System.Collections.Generic;
using System.Linq;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentConfiguration : IEnvironmentConfiguration
    {
        /// <summary>
        /// Its type matches the enabled set that EnvironmentConditions.Validate takes.
        /// </summary>
        public Dictionary<TModifiers, IModifierEnvironment> ModifiersEnabledDictionary { get; internal set; } = new Dictionary<TModifiers, IModifierEnvironment>();

        /// <summary>
        /// Buffer reused by CurrentModifierEvents on every read.
        /// </summary>
        private List<TModifier> modifiersList = new List<TModifier>();
        public EnvironmentConfiguration()
        {
            EnvironmentConfigurationParams = new EnvironmentConfigurationParams();
        }

        /// <summary>
        /// Copies daytime, weather, both intensities, wind direction and the modifier state, while
        /// CurrentDegrees and CurrentDaytimeHour start at 0. The modifier dictionary is passed by
        /// reference, so both configurations share it.
        /// </summary>
        public EnvironmentConfiguration(IEnvironmentConfiguration currentEnvironmentConfig)
        {
            EnvironmentConfigurationParams = new EnvironmentConfigurationParams(currentEnvironmentConfig.CurrentDaytime,
                currentEnvironmentConfig.CurrentWeather, currentEnvironmentConfig.CurrentIntensity,
                currentEnvironmentConfig.CurrentIntensityWind, currentEnvironmentConfig.CurrentDirectionWind,
                currentEnvironmentConfig.CurrentModifierEventsState);
        }
        

        public TDaytime CurrentDaytime
        {
            get => EnvironmentConfigurationParams.CurrentDaytime;
            set => EnvironmentConfigurationParams.CurrentDaytime = value;
        }

        public TWeather CurrentWeather
        {
            get => EnvironmentConfigurationParams.CurrentWeather;
            set => EnvironmentConfigurationParams.CurrentWeather = value;
        }

        public TIntensity CurrentIntensity
        {
            get => EnvironmentConfigurationParams.CurrentIntensity;
            set => EnvironmentConfigurationParams.CurrentIntensity = value;
        }

        public TIntensity CurrentIntensityWind
        {
            get => EnvironmentConfigurationParams.CurrentIntensityWind;
            set => EnvironmentConfigurationParams.CurrentIntensityWind = value;
        }

        public TDirection CurrentDirectionWind
        {
            get => EnvironmentConfigurationParams.CurrentDirectionWind;
            set => EnvironmentConfigurationParams.CurrentDirectionWind = value;
        }

        public int CurrentDegrees
        {
            get => EnvironmentConfigurationParams.CurrentDegrees;
            set => EnvironmentConfigurationParams.CurrentDegrees = value;
        }

        public float CurrentDaytimeHour
        {
            get => EnvironmentConfigurationParams.CurrentDaytimeHour;
            set => EnvironmentConfigurationParams.CurrentDaytimeHour = value;
        }


        public Dictionary<TModifier, bool> CurrentModifierEventsState
        {
            get => EnvironmentConfigurationParams.CurrentModifierEventsState;
            set => EnvironmentConfigurationParams.CurrentModifierEventsState = value;
        }

        /// <summary>
        /// Lists the modifiers whose state is true. The same list object is cleared and refilled on
        /// every read, so a list returned earlier changes on the next read.
        /// </summary>
        public List<TModifier> CurrentModifierEvents
        {
            get
            {
                modifiersList.Clear();
                foreach (var modifier in CurrentModifierEventsState)
                {
                    if (modifier.Value)
                    {
                        modifiersList.Add(modifier.Key);
                    }
                }

                return modifiersList;
            }
        }
        

        /// <summary>
        /// Builds a new list from the dictionary values on every read.
        /// </summary>
        public List<IModifierEnvironment> ModifiersApplied => GetModifiersEnabled();

        public EnvironmentConfigurationParams EnvironmentConfigurationParams { get; }

        public void ApplyValues()
        {
            
        }

        public void IsEnabled()
        {
            
        }

        /// <summary>
        /// Returns a snapshot; later changes to the dictionary do not show in it.
        /// </summary>
        public List<TModifiers> GetTypesEnabled()
        {
            return ModifiersEnabledDictionary.Keys.ToList<TModifiers>();
        }

        public List<IModifierEnvironment> GetModifiersEnabled()
        {
            return ModifiersEnabledDictionary.Values.ToList<IModifierEnvironment>();
        }

        ~EnvironmentConfiguration()
        {
            ModifiersApplied.Clear();
            ModifiersEnabledDictionary.Clear();
            ModifiersEnabledDictionary = null;
        }

        /// <summary>
        /// Weather is assigned before intensity, so the intensity check in the params setter runs
        /// against the new weather. The modifier state dictionary is taken by reference, not
        /// copied.
        /// </summary>
        public void ApplyOverrideConfiguration(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            CurrentDaytime = environmentConfigurationOverride.CurrentDaytime;
            CurrentWeather = environmentConfigurationOverride.CurrentWeather;
            CurrentIntensity = environmentConfigurationOverride.CurrentIntensity;
            CurrentIntensityWind = environmentConfigurationOverride.CurrentIntensityWind;
            CurrentDirectionWind = environmentConfigurationOverride.CurrentDirectionWind;
            CurrentDegrees = environmentConfigurationOverride.CurrentDegrees;
            CurrentDaytimeHour = environmentConfigurationOverride.CurrentDaytimeHour;
            CurrentModifierEventsState = environmentConfigurationOverride.CurrentModifierEventsState;
        }
    }
}
