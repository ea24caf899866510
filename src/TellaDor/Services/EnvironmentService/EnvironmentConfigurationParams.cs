/*
 * Holds one environment state: daytime, weather, weather and wind intensity, wind direction,
 * degrees, hour and an on/off flag per modifier. Only CurrentIntensity has logic; each value
 * assigned to it passes through EnvironmentIntensity.CheckIntensity against the weather already
 * set.
 */
using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentConfigurationParams
    {
        
        /// <summary>
        /// Leaves every enum at its default value and starts with an empty modifier dictionary, so
        /// CurrentModifierEvents can iterate it.
        /// </summary>
        public EnvironmentConfigurationParams()
        {
            CurrentModifierEventsState = new Dictionary<EnvironmentParams.TModifier, bool>();
        }
        
        public EnvironmentConfigurationParams(EnvironmentParams.TDaytime currentDaytime,
            EnvironmentParams.TWeather currentWeather, EnvironmentParams.TIntensity currentIntensity,
            EnvironmentParams.TIntensity currentIntensityWind, EnvironmentParams.TDirection currentDirectionWind,
            Dictionary<EnvironmentParams.TModifier, bool> currentModifierEventsState)
        {
            // Weather is set before intensity so that the intensity setter checks against it.
            CurrentDaytime = currentDaytime;
            CurrentWeather = currentWeather;
            CurrentIntensity = currentIntensity;
            CurrentIntensityWind = currentIntensityWind;
            CurrentDirectionWind = currentDirectionWind;
            CurrentModifierEventsState = currentModifierEventsState;
        }

        public EnvironmentParams.TDaytime CurrentDaytime { get; set; }
        public EnvironmentParams.TWeather CurrentWeather { get; set; }

        private EnvironmentParams.TIntensity currentIntensity;

        public EnvironmentParams.TIntensity CurrentIntensity
        {
            get => currentIntensity;
            // Stores whatever CheckIntensity returns for the current weather. Changing the weather
            // later does not recheck an intensity already stored.
            set { currentIntensity = EnvironmentIntensity.CheckIntensity(CurrentWeather, value); }
        }

        public EnvironmentParams.TDirection CurrentDirectionWind { get; set; }
        public EnvironmentParams.TIntensity CurrentIntensityWind { get; internal set; }
        public int CurrentDegrees { get; set; }

        public float CurrentDaytimeHour { get; set; }
        
        public Dictionary<EnvironmentParams.TModifier, bool> CurrentModifierEventsState { get; set; }
    }
}
