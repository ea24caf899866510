/*
 * Maps each weather-and-intensity pair to its own FogModifier inside a ScriptableObject asset. The
 * constructor fixes the type to FOG. It then walks each TWeather value and the intensities that
 * EnvironmentConditions.IntensityDefault lists for it, adding a fresh FogModifier for any key not
 * yet present. Callers read or edit the entries through Setting.
 */
using Assets.tellador.CommonTools.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [CreateAssetMenu(fileName = "FogSetting.asset", menuName = "Fog Setting", order = 2000)]
    [Serializable]
    public class FogSetting : ModifierEnvironment
    {
        [Serializable]
        public class SerializeDictionary : SerializeDictionary<WeatherIntensityKey, FogModifier>
        {
            /// <summary>
            /// Passes WeatherIntensityKey.EqualityComparer to the base, so lookups and ContainsKey
            /// compare keys with that comparer.
            /// </summary>
            public SerializeDictionary() : base(new WeatherIntensityKey.EqualityComparer())
            {
            }
        }

        [SerializeField]
        private SerializeDictionary _setting = new SerializeDictionary();

        public FogSetting()
        {
            _modifierType = EnvironmentParams.TModifiers.FOG;

            // Weather values come from the indices 0 to n-1 cast to TWeather, where n is the
            // number of declared names. The ContainsKey check stops an intensity that appears
            // twice in one weather's default list from being added a second time.
            for (int x = 0; x < Enum.GetNames(typeof(EnvironmentParams.TWeather)).Length; x++)
            {
                EnvironmentParams.TWeather weather = (EnvironmentParams.TWeather)x;
                List<EnvironmentParams.TIntensity> tIntensities = EnvironmentConditions.IntensityDefault[weather];
                for (int y = 0; y < tIntensities.Count; y++)
                {
                    EnvironmentParams.TIntensity intensity = tIntensities[y];
                    WeatherIntensityKey weatherIntensityKey = new WeatherIntensityKey(weather, intensity);
                    if (!Setting.ContainsKey(weatherIntensityKey))
                    {
                        Setting.Add(weatherIntensityKey, new FogModifier());
                    }
                }
            }
        }

        public SerializeDictionary<WeatherIntensityKey, FogModifier> Setting => _setting;


        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }
    }
}
