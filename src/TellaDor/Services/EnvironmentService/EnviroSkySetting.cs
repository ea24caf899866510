/*
 * Scriptable asset holding one EnviroSkyModifier per weather and intensity pair, which
 * EnviroSkyManager.Apply looks up. The dictionary compares keys by value. The constructor seeds an
 * entry for each default intensity of each weather.
 */
using System;
using UnityEngine;
using Assets.tellador.CommonTools.Utils;
using TellaDor.Services.SceneryService;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    [CreateAssetMenu(fileName = "EnviroSkySetting.asset", menuName = "ScenerySetting/Enviro Sky Setting", order = 2000)]
    public class EnviroSkySetting : ScenerySetting
    {
        [SerializeField] private SerializeDictionaryEnviroSky _setting = new SerializeDictionaryEnviroSky();

        public EnviroSkySetting()
        {
            // Casts indices 0 to count minus 1 to TWeather, so this relies on weather values
            // running consecutively from zero. Keys already present are kept, never replaced.
            for (var i = 0; i < Enum.GetNames(typeof(EnvironmentParams.TWeather)).Length; i++)
            {
                var weather = (EnvironmentParams.TWeather)i;
                var intensityList = EnvironmentConditions.IntensityDefault[weather];
                for (var j = 0; j < intensityList.Count; j++)
                {
                    var intensity = intensityList[j];
                    var key = new WeatherIntensityKey(weather, intensity);
                    if (Setting.ContainsKey(key)) continue;
                    Setting.Add(key, new EnviroSkyModifier());
                }
            }
        }

        public SerializeDictionary<WeatherIntensityKey, EnviroSkyModifier> Setting
        {
            get  => _setting; 
        }

        [Serializable]
        public class SerializeDictionaryEnviroSky : SerializeDictionary<WeatherIntensityKey, EnviroSkyModifier>
        {
            public SerializeDictionaryEnviroSky() : base(new WeatherIntensityKey.EqualityComparer()) { }
        }
    }
}
