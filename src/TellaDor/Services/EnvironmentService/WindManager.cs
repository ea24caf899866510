using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Wind: the preset holds one entry per wind intensity with a direction vector per compass
    /// direction. Apply sets the wind vector (direction times strength) and the particulate wind;
    /// the wind intensity steps one level at a time between NONE and HIGH.
    /// </summary>
    public class WindManager : ModifiersManager
    {
        MicrosplatParticulateModifier _microsplatParticulateModifier;
        WindModifier _modifierEnvironmentDefault;

        public WindManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.WIND;
            _microsplatParticulateModifier = new MicrosplatParticulateModifier();
        }

        /// <summary>
        /// The wind the last Apply set, zero after Revert.
        /// </summary>
        public Vector3 CurrentWind { get; private set; }

        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            _modifierEnvironmentDefault = modifier as WindModifier;
        }

        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            WindModifier.Sets set = GetSet(environmentConfigurationOverride.CurrentIntensityWind);
            if (set == null)
                return;
            int direction = (int)environmentConfigurationOverride.CurrentDirectionWind;
            Vector3 directionVector = set.DirectionWind != null && direction < set.DirectionWind.Count ? set.DirectionWind[direction] : Vector3.zero;
            SetWind(directionVector.normalized * set.IntensityWind);
        }

        public override void Revert()
        {
            SetWind(Vector3.zero);
        }

        public override bool UpIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity)
        {
            return Step(environmentConfigurationOverride.CurrentIntensityWind, 1, out intensity);
        }

        public override bool DownIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity)
        {
            return Step(environmentConfigurationOverride.CurrentIntensityWind, -1, out intensity);
        }

        /// <summary>
        /// Moves one level within the intensity values; at either end the intensity is kept and
        /// false is returned.
        /// </summary>
        static bool Step(EnvironmentParams.TIntensity current, int delta, out EnvironmentParams.TIntensity intensity)
        {
            var values = (EnvironmentParams.TIntensity[])Enum.GetValues(typeof(EnvironmentParams.TIntensity));
            int index = Array.IndexOf(values, current) + delta;
            if (index < 0 || index >= values.Length)
            {
                intensity = current;
                return false;
            }
            intensity = values[index];
            return true;
        }

        void SetWind(Vector3 wind)
        {
            CurrentWind = wind;
            Shader.SetGlobalVector("_GlobalWind", new Vector4(wind.x, wind.y, wind.z, wind.magnitude));
            float rotation = wind.sqrMagnitude > 0f ? Mathf.Atan2(wind.x, wind.z) : _microsplatParticulateModifier.DefaultWindParticulateRotation;
            _microsplatParticulateModifier.Update(rotation, Mathf.Clamp01(wind.magnitude), _microsplatParticulateModifier.DefaultSnowParticulateStrength);
        }

        WindModifier.Sets GetSet(EnvironmentParams.TIntensity intensity)
        {
            if (_modifierEnvironmentDefault == null || _modifierEnvironmentDefault.SetsModifier == null)
                return null;
            var sets = _modifierEnvironmentDefault.SetsModifier;
            return (int)intensity < sets.Count ? sets[(int)intensity] : null;
        }
    }
}
