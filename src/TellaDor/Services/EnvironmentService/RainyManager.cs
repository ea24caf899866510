using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Rain: sets the wetness, puddle and glass shader globals from the preset entry of the current
    /// intensity; revert dries everything.
    /// </summary>
    public class RainyManager : ModifiersManager
    {
        MicrosplatWaterModifier _microsplatWaterModifier;
        RainyModifier _modifierEnvironmentDefault;

        public RainyManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.RAINY;
            _microsplatWaterModifier = new MicrosplatWaterModifier();
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            // Any modifier that is not a RainyModifier becomes null here, which turns Apply into a
            // no-op.
            _modifierEnvironmentDefault = modifier as RainyModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // GetSet gives null when no preset was given or it has no entries, and then the shader
            // globals stay as they were.
            RainyModifier.Sets set = GetSet(environmentConfigurationOverride.CurrentIntensity);
            if (set == null)
                return;
            // RainAmount and RainAssetIntensity both take WetAssetIntensity, so they always move
            // together.
            Shader.SetGlobalFloat("RainAmount", set.WetAssetIntensity);
            Shader.SetGlobalFloat("RainAssetIntensity", set.WetAssetIntensity);
            Shader.SetGlobalFloat("_GlobalWaterLevel", set.WaterLevel);
            Shader.SetGlobalFloat("_GlobalWetnessAmount", set.WetnessAmount);
            Shader.SetGlobalFloat("_GlobalFlowBumpStrength", set.FlowBumpStrength);
            Shader.SetGlobalFloat("_GlobalRainIntensity", set.RainIntensity);
            Shader.SetGlobalFloat("_StaticRainIntensity", set.StaticRainIntensity);
            Shader.SetGlobalFloat("_RainRefractionIntensity", set.RainRefractionIntensity);
            // The glass IOR values come from the preset rather than the entry, so they are the
            // same at every intensity. Revert leaves them untouched.
            Shader.SetGlobalFloat("_RainGlassIOR", _modifierEnvironmentDefault.RainGlassIor);
            Shader.SetGlobalFloat("_StaticRainGlassIOR", _modifierEnvironmentDefault.StaticRainGlassIor);
            // The water values go through the modifier rather than as plain globals, and Revert
            // puts back its defaults, not zeros.
            _microsplatWaterModifier.Update(set.MicrosplatWaterProperties.puddle_params,
                set.MicrosplatWaterProperties.stream_max,
                set.MicrosplatWaterProperties.rain_intensity);
        }
        public override void Revert()
        {
            Shader.SetGlobalFloat("RainAmount", 0);
            Shader.SetGlobalFloat("RainAssetIntensity", 0);
            Shader.SetGlobalFloat("_GlobalWaterLevel", 0);
            Shader.SetGlobalFloat("_GlobalWetnessAmount", 0);
            Shader.SetGlobalFloat("_GlobalFlowBumpStrength", 0);
            Shader.SetGlobalFloat("_GlobalRainIntensity", 0);
            Shader.SetGlobalFloat("_StaticRainIntensity", 0);
            Shader.SetGlobalFloat("_RainRefractionIntensity", 0);
            _microsplatWaterModifier.Update(_microsplatWaterModifier.DefaultPuddleParams,
                _microsplatWaterModifier.DefaultStreamMax,
                _microsplatWaterModifier.DefaultRainIntensity);
        }

        /// <summary>
        /// The entry tagged with the intensity, else the one at the intensity's index.
        /// </summary>
        RainyModifier.Sets GetSet(EnvironmentParams.TIntensity intensity)
        {
            if (_modifierEnvironmentDefault == null || _modifierEnvironmentDefault.SetsModifier == null)
                return null;
            var sets = _modifierEnvironmentDefault.SetsModifier;
            // A tagged entry wins over position, and the first one wins when two share a tag. With
            // three entries, none tagged, an intensity whose int value is 1 picks sets[1], and one
            // whose value is 4 gives null.
            return sets.Find(s => s.Intensity == intensity) ?? ((int)intensity < sets.Count ? sets[(int)intensity] : null);
        }
    }
}
