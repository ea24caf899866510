/*
 * Narrows the allowed daytime, weather and modifier lists of an EnvironmentConditions instance. It
 * uses the parallel value and flag lists of an EnvironmentSetting. Initialize must come first,
 * because it stores the conditions that the pruning edits.
 */
using System;
using System.Linq;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentConditionsBridge
    {
        EnvironmentConditions _conditions;
        public void Initialize(EnvironmentSetting envSetting,EnvironmentConditions conditions)
        {
            _conditions = conditions;
            ApplyAllowedConditions(envSetting);
        }

        /// <summary>
        /// Each value list is paired by index with its Is... flag list, which must be at least as
        /// long. A value whose flag is false is removed if present, and nothing is ever added, so
        /// repeated calls can only narrow the lists. For example, DaytimeAllowed [DAY, NIGHT] with
        /// flags [true, false] removes NIGHT.
        /// </summary>
        private void ApplyAllowedConditions(EnvironmentSetting envSetting)
        {
            for (int i = 0; i < envSetting.DaytimeAllowed.Count; i++)
            {
                if (_conditions.DaytimeAllowed.Contains(envSetting.DaytimeAllowed[i]) && !envSetting.IsDaytimeAllowed[i])
                {
                    _conditions.DaytimeAllowed.Remove(envSetting.DaytimeAllowed[i]);
                }
            }
            for (int i = 0; i < envSetting.WeatherAllowed.Count; i++)
            {
                if (_conditions.WeatherAllowed.Contains(envSetting.WeatherAllowed[i]) && !envSetting.IsWeatherAllowed[i])
                {
                    _conditions.WeatherAllowed.Remove(envSetting.WeatherAllowed[i]);
                }
            }
            for (int i = 0; i < envSetting.ModifierAllowed.Count; i++)
            {
                if (_conditions.ModifierAllowed.Contains(envSetting.ModifierAllowed[i]) && !envSetting.IsModifierAllowed[i])
                {
                    _conditions.ModifierAllowed.Remove(envSetting.ModifierAllowed[i]);
                }
            }  
        }
    }
}
