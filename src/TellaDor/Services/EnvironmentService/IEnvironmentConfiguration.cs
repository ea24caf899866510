/*
 * Read model of the current environment: daytime and hour, weather, intensity, wind intensity and
 * direction, degrees, and modifier events with their on/off state.
 */
using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentConfiguration
    {
        EnvironmentParams.TDaytime CurrentDaytime { get; }
        EnvironmentParams.TWeather CurrentWeather { get; }
        EnvironmentParams.TIntensity CurrentIntensity { get; }
        /// <summary>
        /// The only enum-typed member with a setter, so other code can change wind intensity here
        /// directly.
        /// </summary>
        EnvironmentParams.TIntensity CurrentIntensityWind { get; set; }
        EnvironmentParams.TDirection CurrentDirectionWind { get; }

        int CurrentDegrees { get; }
        float CurrentDaytimeHour { get; }
        List<EnvironmentParams.TModifier> CurrentModifierEvents { get; }
        /// <summary>
        /// Maps each modifier to an on/off flag and is settable, whereas CurrentModifierEvents
        /// lists modifiers without a state.
        /// </summary>
        Dictionary<EnvironmentParams.TModifier, bool> CurrentModifierEventsState { get; set; }
        List<IModifierEnvironment> ModifiersApplied { get; }
    }
}
