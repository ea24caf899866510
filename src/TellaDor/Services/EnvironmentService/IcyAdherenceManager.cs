using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Road covering for black ice on the road (low adherence): sets the amount and covering shader globals from the preset;
    /// revert clears them.
    /// </summary>
    public class IcyAdherenceManager : ModifiersManager
    {
        IcyAdherentModifier _modifierEnvironmentDefault;

        public IcyAdherenceManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.ICY_ADHERENCE;
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            // A modifier of another type yields null, which makes Apply a no-op.
            _modifierEnvironmentDefault = modifier as IcyAdherentModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            // Without a preset the globals are left as they were; only Revert clears them.
            if (_modifierEnvironmentDefault == null)
                return;
            Shader.SetGlobalFloat("IcyAdherenceAmount", _modifierEnvironmentDefault.IcyAdherenceIntensity);
            SetCovering(_modifierEnvironmentDefault.Covering, _modifierEnvironmentDefault.CoveringDensity, _modifierEnvironmentDefault.CoveringColor,
                _modifierEnvironmentDefault.SpecularCoveringIntensity, _modifierEnvironmentDefault.GlossCoveringIntensity);
        }
        public override void Revert()
        {
            Shader.SetGlobalFloat("IcyAdherenceAmount", 0);
            // Clears every covering global; the colour becomes transparent black.
            SetCovering(0, 0, Color.clear, 0, 0);
        }

        /// <summary>
        /// Writes process-wide shader globals, so every material reading these names changes at
        /// once.
        /// </summary>
        static void SetCovering(float covering, float density, Color color, float specular, float gloss)
        {
            Shader.SetGlobalFloat("IcyAdherenceCovering", covering);
            Shader.SetGlobalFloat("IcyAdherenceCoveringDensity", density);
            Shader.SetGlobalColor("IcyAdherenceCoveringColor", color);
            Shader.SetGlobalFloat("IcyAdherenceSpecularCoveringIntensity", specular);
            Shader.SetGlobalFloat("IcyAdherenceGlossCoveringIntensity", gloss);
        }
    }
}
