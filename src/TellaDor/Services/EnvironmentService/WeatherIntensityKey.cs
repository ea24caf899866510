/*
 * Serializable dictionary key pairing a weather with an intensity, plus a display id and an editor
 * expanded flag. The nested comparer matches keys by weather and intensity only, so the id and
 * expanded state never affect lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class WeatherIntensityKey
    {
        [SerializeField] private string _id;
        [SerializeField] private EnvironmentParams.TWeather _weather;
        [SerializeField] private EnvironmentParams.TIntensity _intensity;
        [SerializeField] private bool _isExpanded;

        public WeatherIntensityKey()
        {
            // The parameterless form defaults to SUNNY and NONE.
            ChangeKey(EnvironmentParams.TWeather.SUNNY, EnvironmentParams.TIntensity.NONE);
        }

        public WeatherIntensityKey(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            ChangeKey(weather, intensity);
        }

        public void ChangeKey(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            // The id joins the two enum names with a space, for example "SUNNY NONE".
            _id = $"{weather.ToString()} {intensity.ToString()}";
            _weather = weather;
            _intensity = intensity;
        }

        public EnvironmentParams.TWeather Weather => _weather;
        public EnvironmentParams.TIntensity Intensity => _intensity;
        public string Id => _id;
        public bool IsExpanded { get => _isExpanded; set => _isExpanded = value; }

        public class EqualityComparer : IEqualityComparer<WeatherIntensityKey>
        {
            public bool Equals(WeatherIntensityKey x, WeatherIntensityKey y)
            {
                return ReferenceEquals(x, y) || (x.Weather == y.Weather && x.Intensity == y.Intensity);
            }

            public int GetHashCode(WeatherIntensityKey obj)
            {
                // XOR of the two enum hashes, so keys the comparer treats as equal always hash
                // equal, which the dictionary relies on.
                return obj.Weather.GetHashCode() ^ obj.Intensity.GetHashCode();
            }
        }
    }
}
