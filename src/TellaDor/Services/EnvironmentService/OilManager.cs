using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Road covering for an oil spill on the road: sets the amount and covering shader globals from the preset;
    /// revert clears them.
    /// </summary>
    public class OilManager : ModifiersManager
    {
        OilModifier _modifierEnvironmentDefault;

        public OilManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.OIL;
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            // A modifier of another type yields null, which makes Apply a no-op.
            _modifierEnvironmentDefault = modifier as OilModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // Without a preset the globals keep their previous values until Revert.
            if (_modifierEnvironmentDefault == null)
                return;
            Shader.SetGlobalFloat("OilAmount", _modifierEnvironmentDefault.OilIntensity);
            SetCovering(_modifierEnvironmentDefault.Covering, _modifierEnvironmentDefault.CoveringDensity, _modifierEnvironmentDefault.CoveringColor,
                _modifierEnvironmentDefault.SpecularCoveringIntensity, _modifierEnvironmentDefault.GlossCoveringIntensity);
        }
        public override void Revert()
        {
            Shader.SetGlobalFloat("OilAmount", 0);
            // Clears every covering global; the colour becomes transparent black.
            SetCovering(0, 0, Color.clear, 0, 0);
        }

        /// <summary>
        /// Writes process-wide shader globals, so every material reading these names changes
        /// together.
        /// </summary>
        static void SetCovering(float covering, float density, Color color, float specular, float gloss)
        {
            Shader.SetGlobalFloat("OilCovering", covering);
            Shader.SetGlobalFloat("OilCoveringDensity", density);
            Shader.SetGlobalColor("OilCoveringColor", color);
            Shader.SetGlobalFloat("OilSpecularCoveringIntensity", specular);
            Shader.SetGlobalFloat("OilGlossCoveringIntensity", gloss);
        }
    }
}
