/*
 * Asset that maps each weather and intensity pair to a windshield setting, using a serializable
 * dictionary with the key type's own equality comparer. The constructor seeds one null entry for
 * each pair in the default intensities, so every combination appears as a key ready to be filled
 * in.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Vehicles
{
    [Serializable]
    [CreateAssetMenu(fileName = "WindshieldConfig.asset", menuName = "Windshield Config", order = 600)]
    public class WindshieldConfig : ScriptableObject
    {
        [SerializeField] SerializeDictionaryWindshield _setting = new SerializeDictionaryWindshield();

        public WindshieldConfig()
        {
            // Casts loop indices to TWeather, which covers every weather only if its values run
            // from 0 without gaps.
            for (var i = 0; i < Enum.GetNames(typeof(TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather)).Length; i++)
            {
                var weather = (TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather) i;
                var possibleIntensities = EnvironmentConditions.IntensityDefault[weather];
                for (var j = 0; j < possibleIntensities.Count; j++)
                {
                    var intensity = possibleIntensities[j];
                    var weatherIntensityKey = new WeatherIntensityKey(weather, intensity);
                    // Keeps existing entries, and a repeated intensity adds no duplicate key.
                    if (!Setting.ContainsKey(weatherIntensityKey))
                        Setting.Add(weatherIntensityKey, null);
                }
            }

        }
        public SerializeDictionary<WeatherIntensityKey, WindshieldSetting> Setting => _setting;
        
        [Serializable]
        public class SerializeDictionaryWindshield : SerializeDictionary<WeatherIntensityKey, WindshieldSetting>
        {
            /// <summary>
            /// Keys are compared with WeatherIntensityKey.EqualityComparer rather than default
            /// equality.
            /// </summary>
            public SerializeDictionaryWindshield() : base(new WeatherIntensityKey.EqualityComparer())
            {
            }
        }
    }
}
