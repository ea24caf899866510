using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Hail: sets the hail, wetness and puddle shader globals from the preset entry of the current
    /// intensity; revert clears them.
    /// </summary>
    public class HailManager : ModifiersManager
    {
        MicrosplatWaterModifier _microsplatWaterModifier;
        HailModifier _modifierEnvironmentDefault;

        public HailManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.HAIL;
            _microsplatWaterModifier = new MicrosplatWaterModifier();
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            // A modifier of another type yields null, and Apply then does nothing.
            _modifierEnvironmentDefault = modifier as HailModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // The intensity from the override picks the preset entry by its integer value.
            HailModifier.Sets set = GetSet(environmentConfigurationOverride.CurrentIntensity);
            // With no matching entry, the globals keep whatever they held, so a previous hail
            // setting stays visible until Revert.
            if (set == null)
                return;
            Shader.SetGlobalFloat("HailAmount", set.HailIntensity);
            // Hail also wets the ground: both rain globals take the set's wet intensity.
            Shader.SetGlobalFloat("RainAmount", set.WetAssetIntensity);
            Shader.SetGlobalFloat("RainAssetIntensity", set.WetAssetIntensity);
            Shader.SetGlobalFloat("_StaticRainIntensity", set.StaticRainIntensity);
            Shader.SetGlobalFloat("_RainRefractionIntensity", set.RainRefractionIntensity);
            _microsplatWaterModifier.Update(set.MicrosplatWaterProperties.puddle_params,
                set.MicrosplatWaterProperties.stream_max,
                set.MicrosplatWaterProperties.rain_intensity);
        }
        public override void Revert()
        {
            Shader.SetGlobalFloat("HailAmount", 0);
            Shader.SetGlobalFloat("RainAmount", 0);
            Shader.SetGlobalFloat("RainAssetIntensity", 0);
            Shader.SetGlobalFloat("_StaticRainIntensity", 0);
            Shader.SetGlobalFloat("_RainRefractionIntensity", 0);
            // The puddle, stream and rain values go back to the water modifier's own defaults
            // rather than to zero.
            _microsplatWaterModifier.Update(_microsplatWaterModifier.DefaultPuddleParams,
                _microsplatWaterModifier.DefaultStreamMax,
                _microsplatWaterModifier.DefaultRainIntensity);
        }

        /// <summary>
        /// The entry at the intensity's index, as the other users of the hail sets read it.
        /// </summary>
        HailModifier.Sets GetSet(EnvironmentParams.TIntensity intensity)
        {
            if (_modifierEnvironmentDefault == null || _modifierEnvironmentDefault.SetsModifier == null)
                return null;
            var sets = _modifierEnvironmentDefault.SetsModifier;
            // An intensity whose integer value is at or past the entry count gets no entry. For
            // example, with 3 entries, index 3 returns null.
            return (int)intensity < sets.Count ? sets[(int)intensity] : null;
        }
    }
}
