using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Ice: sets the icy amount, the snow height and the particulate shader globals from the
    /// preset; revert clears them.
    /// </summary>
    public class IcyManager : ModifiersManager
    {
        /// <summary>
        /// Each manager holds its own snow and particulate helpers, created once in the
        /// constructor.
        /// </summary>
        MicrosplatSnowModifier _microsplatSnowModifier;
        MicrosplatParticulateModifier _microsplatParticulateModifier;
        IcyModifier _modifierEnvironmentDefault;

        public IcyManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.ICY;
            _microsplatSnowModifier = new MicrosplatSnowModifier();
            _microsplatParticulateModifier = new MicrosplatParticulateModifier();
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            // A modifier of another type yields null, which makes Apply a no-op.
            _modifierEnvironmentDefault = modifier as IcyModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // Without a preset the globals are left as they were; only Revert clears them.
            if (_modifierEnvironmentDefault == null)
                return;
            Shader.SetGlobalFloat("IcyAmount", _modifierEnvironmentDefault.IcyIntensity);
            _microsplatSnowModifier.Update(_modifierEnvironmentDefault.MicrosplatSnowProperties.snow_minmax_height);
            _microsplatParticulateModifier.Update(_modifierEnvironmentDefault.MicrosplatParticulateProperties.wind_particulate_rotation,
                _modifierEnvironmentDefault.MicrosplatParticulateProperties.wind_particulate_strength,
                _modifierEnvironmentDefault.MicrosplatParticulateProperties.snow_particulate_strength);
        }
        public override void Revert()
        {
            Shader.SetGlobalFloat("IcyAmount", 0);
            // The snow height and particulate values return to the helpers' defaults, not to zero.
            // Only IcyAmount is zeroed.
            _microsplatSnowModifier.Update(_microsplatSnowModifier.DefaultMinMaxHeight);
            _microsplatParticulateModifier.Update(_microsplatParticulateModifier.DefaultWindParticulateRotation,
                _microsplatParticulateModifier.DefaultWindParticulateStrength,
                _microsplatParticulateModifier.DefaultSnowParticulateStrength);
        }
    }
}
