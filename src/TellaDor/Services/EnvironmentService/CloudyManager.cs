/*
 * Holds the CLOUDY preset handed to SetPresetDefault, but its Apply, Revert and Dispose are empty,
 * so cloudy weather changes no shader or scene state through this manager.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class CloudyManager : ModifiersManager
    {
        CloudyModifier _modifierEnvironmentDefault;

        public CloudyManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.CLOUDY;
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            _modifierEnvironmentDefault = modifier as CloudyModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
        }
        public override void Revert()
        {
        }
        public override void Dispose()
        {
        }
    }
}
