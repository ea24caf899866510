using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Snow: sets the snow amount, covering, snow height and particulate shader globals from the
    /// preset entry of the current intensity; revert melts it all.
    /// </summary>
    public class SnowManager : ModifiersManager
    {
        MicrosplatSnowModifier _microsplatSnowModifier;
        MicrosplatParticulateModifier _microsplatParticulateModifier;
        SnowModifier _modifierEnvironmentDefault;

        public SnowManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.SNOW;
            _microsplatSnowModifier = new MicrosplatSnowModifier();
            _microsplatParticulateModifier = new MicrosplatParticulateModifier();
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            // Any modifier that is not a SnowModifier becomes null here, which turns Apply into a
            // no-op.
            _modifierEnvironmentDefault = modifier as SnowModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // Without a preset or a matching entry, nothing is written and the previous snow state
            // stays.
            SnowModifier.Sets set = GetSet(environmentConfigurationOverride.CurrentIntensity);
            if (set == null)
                return;
            Shader.SetGlobalFloat("SnowAmount", set.SnowIntensity);
            Shader.SetGlobalFloat("SnowConeIntensity", set.SnowConeIntensity);
            Shader.SetGlobalFloat("SnowGlassIntensity", set.SnowGlassIntensity);
            Shader.SetGlobalFloat("WinterIntensity", set.WinterIntensity);
            // The five covering globals are written only through SetCovering, so Apply and Revert
            // always set the same names.
            SetCovering(set.Covering, set.CoveringDensity, set.CoveringColor, set.SpecularCoveringIntensity, set.GlossCoveringIntensity);
            _microsplatSnowModifier.Update(set.MicrosplatSnowProperties.snow_minmax_height);
            _microsplatParticulateModifier.Update(set.MicrosplatParticulateProperties.wind_particulate_rotation,
                set.MicrosplatParticulateProperties.wind_particulate_strength,
                set.MicrosplatParticulateProperties.snow_particulate_strength);
        }
        public override void Revert()
        {
            Shader.SetGlobalFloat("SnowAmount", 0);
            Shader.SetGlobalFloat("SnowConeIntensity", 0);
            Shader.SetGlobalFloat("SnowGlassIntensity", 0);
            Shader.SetGlobalFloat("WinterIntensity", 0);
            // Revert clears the covering with zeros and a fully transparent colour.
            SetCovering(0, 0, Color.clear, 0, 0);
            // The terrain snow height and particulates go back to the modifiers' defaults rather
            // than to zero.
            _microsplatSnowModifier.Update(_microsplatSnowModifier.DefaultMinMaxHeight);
            _microsplatParticulateModifier.Update(_microsplatParticulateModifier.DefaultWindParticulateRotation,
                _microsplatParticulateModifier.DefaultWindParticulateStrength,
                _microsplatParticulateModifier.DefaultSnowParticulateStrength);
        }

        /// <summary>
        /// This is the one place that names the covering globals. A name added here is reset by
        /// Revert too.
        /// </summary>
        static void SetCovering(float covering, float density, Color color, float specular, float gloss)
        {
            Shader.SetGlobalFloat("_Covering", covering);
            Shader.SetGlobalFloat("_CoveringDensity", density);
            Shader.SetGlobalColor("_CoveringColor", color);
            Shader.SetGlobalFloat("_SpecularCoveringIntensity", specular);
            Shader.SetGlobalFloat("_GlossCoveringIntensity", gloss);
        }

        /// <summary>
        /// The entry tagged with the intensity, else the one at the intensity's index.
        /// </summary>
        SnowModifier.Sets GetSet(EnvironmentParams.TIntensity intensity)
        {
            if (_modifierEnvironmentDefault == null || _modifierEnvironmentDefault.SetsModifier == null)
                return null;
            var sets = _modifierEnvironmentDefault.SetsModifier;
            // A tagged entry wins over position. With two entries, none tagged, an intensity whose
            // int value is 2 gives null.
            return sets.Find(s => s.Intensity == intensity) ?? ((int)intensity < sets.Count ? sets[(int)intensity] : null);
        }
    }
}
