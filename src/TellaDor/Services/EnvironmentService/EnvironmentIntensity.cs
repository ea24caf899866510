/*
 * Validates and steps weather intensities against the per-weather lists in
 * EnvironmentConditions.IntensityDefault. Each method first looks up the list for the weather, and
 * a weather with no list yields NONE. The list's order defines the allowed values, the fallback
 * (its first element) and the up and down steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentIntensity
    {
        const string LogTag = "EnvironmentService";

        /// <summary>
        /// Returns the intensity unchanged when the weather's list contains it, and otherwise the
        /// list's first element. An empty list throws ArgumentOutOfRangeException on that index.
        /// </summary>
        public static EnvironmentParams.TIntensity CheckIntensity(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            if (!EnvironmentConditions.IntensityDefault.TryGetValue(weather, out List<EnvironmentParams.TIntensity> dic))
            {
                Debug.LogError($"{LogTag} This weather does not have intensitiesDefault");
                return EnvironmentParams.TIntensity.NONE;
            }

            return dic.Contains(intensity) ? intensity : dic[0];
        }

        public bool SetIntensity(EnvironmentParams.TWeather currentWeather, EnvironmentParams.TIntensity currentIntensity, out EnvironmentParams.TIntensity intensity)
        {
            if (!EnvironmentConditions.IntensityDefault.TryGetValue(currentWeather, out List<EnvironmentParams.TIntensity> lstavailableIntensity))
            {
                intensity = EnvironmentParams.TIntensity.NONE;
                return false;
            }

            // Parsing the value's own name turns it back into the same enum value, so tIntensity
            // equals currentIntensity.
            var tIntensity = (EnvironmentParams.TIntensity)System.Enum.Parse(typeof(EnvironmentParams.TIntensity), currentIntensity.ToString());
            if (!lstavailableIntensity.Contains(tIntensity))
            {
                // The fallback is still written to the out value while false signals that the
                // given intensity was not allowed.
                intensity = lstavailableIntensity[0];
                return false;
            }

            intensity = tIntensity;
            return true;
        }

        public bool UpIntensity(EnvironmentParams.TWeather currentWeather, EnvironmentParams.TIntensity currentIntensity, out EnvironmentParams.TIntensity intensity)
        {
            if (!EnvironmentConditions.IntensityDefault.TryGetValue(currentWeather, out List<EnvironmentParams.TIntensity> lstavailableIntensity))
            {
                intensity = EnvironmentParams.TIntensity.NONE;
                return false;
            }

            // With a list of three intensities A, B, C, the input B gives C and true, while C
            // stays C and returns false. An intensity not in the list gives -1, so the first
            // element is returned with true. An empty list gives -1, which equals Count - 1, so
            // false is returned.
            var indexIntensity = lstavailableIntensity.IndexOf(currentIntensity);
            if (indexIntensity == lstavailableIntensity.Count - 1)
            {
                intensity = currentIntensity;
                return false;
            }

            intensity = lstavailableIntensity[indexIntensity + 1];

            return true;
        }

        public bool DownIntensity(EnvironmentParams.TWeather currentWeather, EnvironmentParams.TIntensity currentIntensity, out EnvironmentParams.TIntensity intensity)
        {
            if (!EnvironmentConditions.IntensityDefault.TryGetValue(currentWeather, out List<EnvironmentParams.TIntensity> lstavailableIntensity))
            {
                intensity = EnvironmentParams.TIntensity.NONE;
                return false;
            }

            var indexIntensity = lstavailableIntensity.IndexOf(currentIntensity);
            // At the lowest level the value stays put and false is returned. An intensity outside
            // the list gives -1 and is treated the same way.
            if (indexIntensity <= 0)
            {
                intensity = currentIntensity;
                return false;
            }

            intensity = lstavailableIntensity[indexIntensity - 1];

            return true;
        }
    }
}
