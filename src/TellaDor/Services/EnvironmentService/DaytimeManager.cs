/*
 * Sets the "ArtificialLight" shader global from the stored daytime preset for the override's
 * current daytime, and Revert sets it back to zero.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class DaytimeManager : ModifiersManager
    {
        DaytimeModifier _modifierEnvironmentDefault;

        public DaytimeManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.DAYTIME;
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            _modifierEnvironmentDefault = modifier as DaytimeModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // SetPresetDefault must have stored a DaytimeModifier first. The entry is chosen by
            // environmentConfigurationOverride.CurrentDaytime.
            Shader.SetGlobalFloat("ArtificialLight", _modifierEnvironmentDefault.Dictionary[environmentConfigurationOverride.CurrentDaytime].ArtificialLight);
        }
        public override void Revert()
        {
            Shader.SetGlobalFloat("ArtificialLight", 0);
        }
        public override void Dispose()
        {
        }
    }
}
