/*
 * Copies the degraded-asphalt intensity from the stored preset into two shader globals on Apply
 * and zeroes both on Revert.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class DegradedAsphaltManager : ModifiersManager
    {
        static Camera[] camerasWithEffects;

        DegradedAsphaltModifier _modifierEnvironmentDefault;

        public DegradedAsphaltManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.DEGRADED_ASPHALT;
        }

        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            _modifierEnvironmentDefault = modifier as DegradedAsphaltModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // Both globals always carry the same value. Apply needs SetPresetDefault to have
            // received a DegradedAsphaltModifier; otherwise the stored preset is null and this
            // read throws.
            Shader.SetGlobalFloat("DegradedAsphaltAmount", _modifierEnvironmentDefault.DegradedAsphaltIntensity);
            Shader.SetGlobalFloat("CrackAssetIntensity", _modifierEnvironmentDefault.DegradedAsphaltIntensity);
        }
        public override void Revert()
        {
            // Revert writes zero and does not restore any earlier value.
            Shader.SetGlobalFloat("DegradedAsphaltAmount", 0);
            Shader.SetGlobalFloat("CrackAssetIntensity", 0);
        }
        public void DeactivateModifier()
        {
        }
    }
}
