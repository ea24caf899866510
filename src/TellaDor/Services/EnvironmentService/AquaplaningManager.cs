/*
 * Pushes wet-road values from an aquaplaning preset into global shader floats and into a
 * MicrosplatWaterModifier, and undoes them on Revert. SetPresetDefault has to run before Apply,
 * since Apply reads every value from the stored preset. Revert does not simply zero the wetness:
 * it falls back to the wetness of an active rain or hail modifier found in the environment
 * service's applied list. It also resets the water modifier to that modifier's own defaults.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class AquaplaningManager : ModifiersManager
    {
        MicrosplatWaterModifier _microsplatWaterModifier;
        AquaplaningModifier _modifierEnvironmentDefault;

        public AquaplaningManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.AQUAPLANING;
            _microsplatWaterModifier = new MicrosplatWaterModifier();
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            // The `as` cast stores null for a preset that is not an AquaplaningModifier, and the
            // next Apply then throws a NullReferenceException.
            _modifierEnvironmentDefault = modifier as AquaplaningModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // Both globals take the same WetAssetIntensity value, and the
            // environmentConfigurationOverride argument is not read.
            Shader.SetGlobalFloat("RainAssetIntensity", _modifierEnvironmentDefault.WetAssetIntensity);
            Shader.SetGlobalFloat("RainAmount", _modifierEnvironmentDefault.WetAssetIntensity);
            _microsplatWaterModifier.Update(_modifierEnvironmentDefault.MicrosplatWaterProperties.puddle_params,
                _modifierEnvironmentDefault.MicrosplatWaterProperties.stream_max,
                _modifierEnvironmentDefault.MicrosplatWaterProperties.rain_intensity
                );

        }
        public override void Revert()
        {
            SetBasicConfiguration();
            _microsplatWaterModifier.Update
                (_microsplatWaterModifier.DefaultPuddleParams, 
                _microsplatWaterModifier.DefaultStreamMax,
                _microsplatWaterModifier.DefaultRainIntensity);
        }

        void SetBasicConfiguration()
        {
            // Modifiers are scanned in list order and the first rain or hail entry decides the
            // wetness, so any later ones are ignored.
            foreach (IModifierEnvironment modifierEnvironment in _envService.EnvironmentConfig.ModifiersApplied)
            {
                if (modifierEnvironment is RainyModifier)
                {
                    SetConfigRainy(modifierEnvironment);
                    return;
                }
                else if (modifierEnvironment is HailModifier)
                {
                    SetConfigHail(modifierEnvironment);
                    return;
                }
            }
            // Reached only when no rain or hail modifier is applied, which leaves the surfaces
            // dry.
            Shader.SetGlobalFloat("RainAmount", 0);
            Shader.SetGlobalFloat("RainAssetIntensity", 0);
        }

        void SetConfigRainy(IModifierEnvironment modifierEnvironment)
        {
            // The Sets array is indexed by the integer value of the current intensity, so its
            // element order must follow the TIntensity numbering. A value past its end throws
            // IndexOutOfRangeException.
            RainyModifier.Sets configResult = ((RainyModifier)modifierEnvironment).SetsModifier[(int)_envService.EnvironmentConfig.CurrentIntensity];
            Shader.SetGlobalFloat("RainAmount", configResult.WetAssetIntensity);
            Shader.SetGlobalFloat("RainAssetIntensity", configResult.WetAssetIntensity);
        }
        void SetConfigHail(IModifierEnvironment modifierEnvironment)
        {
            HailModifier.Sets configResult = ((HailModifier)modifierEnvironment).SetsModifier[(int)_envService.EnvironmentConfig.CurrentIntensity];
            Shader.SetGlobalFloat("RainAmount", configResult.WetAssetIntensity);
            Shader.SetGlobalFloat("RainAssetIntensity", configResult.WetAssetIntensity);
        }
    }
}
