/*
 * Holds a scenery asset's environment presets: one EnvironmentModifier slot per TModifiers value
 * except NONE, plus allow-lists for daytimes, weathers and modifiers. The constructor seeds every
 * slot with null and marks every allow-list entry as allowed. GetSetting and GetModifier look
 * presets up by modifier type and log an error when nothing usable is found.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    [CreateAssetMenu(fileName = "EnvironmentSetting.asset", menuName = "ScenerySetting/Environment Setting", order = 2000)]
    public class EnvironmentSetting : ScenerySetting
    {
        [Serializable]
        public class SerializeDictionaryEnvSetting : SerializeDictionary<EnvironmentParams.TModifiers, EnvironmentModifier>
        {
        }

        /// <summary>
        /// Field initializers have already created the collections when this body runs; the
        /// Contains checks only skip values already present. Example: TDaytime yields
        /// DaytimeAllowed [DAY, DUSK, NIGHT, DAWN] with IsDaytimeAllowed [true, true, true, true].
        /// </summary>
        public EnvironmentSetting()
        {
            foreach (int l_typeEnvironment in Enum.GetValues(typeof(EnvironmentParams.TModifiers)))
            {
                // NONE (100) gets no slot, while DAYTIME (11) and ICY_ADHERENCE (12) do.
                if(((EnvironmentParams.TModifiers) l_typeEnvironment) == EnvironmentParams.TModifiers.NONE) continue;

                if (!Setting.ContainsKey((EnvironmentParams.TModifiers) l_typeEnvironment))
                {
                    Setting.Add((EnvironmentParams.TModifiers)l_typeEnvironment, null);
                }
            }
            
            foreach (int l_daytime in Enum.GetValues(typeof(EnvironmentParams.TDaytime)))
            {
                if (!DaytimeAllowed.Contains((EnvironmentParams.TDaytime)l_daytime))
                {
                    DaytimeAllowed.Add((EnvironmentParams.TDaytime)l_daytime);
                    // Each Is*Allowed list runs parallel to its value list: the flag at index i
                    // belongs to the value at index i, so both must be added or removed together.
                    IsDaytimeAllowed.Add(true);
                }
            }
            
            foreach (int l_weather in Enum.GetValues(typeof(EnvironmentParams.TWeather)))
            {
                if (!WeatherAllowed.Contains((EnvironmentParams.TWeather)l_weather))
                {
                    WeatherAllowed.Add((EnvironmentParams.TWeather)l_weather);
                    IsWeatherAllowed.Add(true);
                }
            }
            
            foreach (int l_modifier in Enum.GetValues(typeof(EnvironmentParams.TModifier)))
            {
                if (!ModifierAllowed.Contains((EnvironmentParams.TModifier)l_modifier))
                {
                    ModifierAllowed.Add((EnvironmentParams.TModifier)l_modifier);
                    IsModifierAllowed.Add(true);
                }
            }
            
        }

        /// <summary>
        /// Plain auto-properties, so Unity does not serialize them and they start false on each
        /// load.
        /// </summary>
        public bool PresetsIsExpanded { get; set; }
        
        [SerializeField]
        private SerializeDictionaryEnvSetting _setting = new SerializeDictionaryEnvSetting();

        public SerializeDictionaryEnvSetting Setting => _setting;
        
        /// <summary>
        /// Returns true for any present key, including the null slots the constructor adds, so
        /// callers must still null-check the result; only a missing key logs an error.
        /// </summary>
        public bool GetSetting(EnvironmentParams.TModifiers modifierType, out EnvironmentModifier environmentModifier)
        {
            if (Setting.ContainsKey(modifierType))
            {
                environmentModifier = Setting[modifierType];
                return true;
            }
            environmentModifier = null;
            Debug.LogError($"EnvironmentService No existe el preset para {modifierType}");
            return false;
        }
        
        /// <summary>
        /// When the key exists but its preset is null, returns false with a null
        /// modifierEnvironment.
        /// </summary>
        public bool GetModifier(EnvironmentParams.TModifiers modifierType, out IModifierEnvironment modifierEnvironment)
        {
            if (Setting.ContainsKey(modifierType) && Setting[modifierType] != null)
            {
                modifierEnvironment = Setting[modifierType].ModifierEnvironment;
                return true;
            }
            modifierEnvironment = null;
            Debug.LogError($"EnvironmentService No existe el preset para {modifierType}");
            return false;
        }
        
        
        /// <summary>
        /// Public fields like this one are serialized by Unity even without SerializeField.
        /// </summary>
        public List<EnvironmentParams.TDaytime> DaytimeAllowed = new List<EnvironmentParams.TDaytime>();
        
        [SerializeField]
        public List<bool> IsDaytimeAllowed = new List<bool>();
        
        public List<EnvironmentParams.TWeather> WeatherAllowed = new List<EnvironmentParams.TWeather>();
        
        [SerializeField]
        public List<bool> IsWeatherAllowed = new List<bool>();
        
        public List<EnvironmentParams.TModifier> ModifierAllowed = new List<EnvironmentParams.TModifier>();
        
        [SerializeField]
        public List<bool> IsModifierAllowed = new List<bool>();

        public bool AllowedIsExpanded { get; set; }
    }
}
