using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Sets the scene fog from the fog preset of the current weather and intensity. Applying the
    /// fog event uses the EVENT density of that entry; reverting goes back to the DEFAULT density
    /// of the weather, and no density (or a missing entry) turns the fog off.
    /// </summary>
    public class FogManager : ModifiersManager
    {
        FogSetting _modifierEnvironmentDefault;

        public FogManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.FOG;
        }

        /// <summary>
        /// The density the last Apply or Revert set.
        /// </summary>
        public float CurrentDensity { get; private set; }

        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            _modifierEnvironmentDefault = modifier as FogSetting;
        }

        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            SetDensity(GetDensity(environmentConfigurationOverride, TDensityFog.EVENT));
        }

        public override void Revert()
        {
            SetDensity(GetDensity(_environmentConfigurationOverride, TDensityFog.DEFAULT));
        }

        float GetDensity(EnvironmentConfigurationParams config, TDensityFog densityType)
        {
            if (_modifierEnvironmentDefault == null || config == null)
                return 0f;
            var key = new WeatherIntensityKey(config.CurrentWeather, config.CurrentIntensity);
            if (!_modifierEnvironmentDefault.Setting.TryGetValue(key, out FogModifier fog) || fog == null)
                return 0f;
            float[] densities = fog.DensityGlobalList;
            int index = (int)densityType;
            if (densities == null || index >= densities.Length)
                return 0f;
            float density = densities[index];
            // The event fog is scaled by its multiplier unless it is already below the value that
            // the antifog leaves untouched.
            if (densityType == TDensityFog.EVENT && density > fog.ValueToNotAffect)
                density *= fog.MultiplierEvent;
            return density;
        }

        void SetDensity(float density)
        {
            CurrentDensity = density;
            RenderSettings.fog = density > 0f;
            RenderSettings.fogDensity = density;
        }
    }
}
