using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Base of the managers that apply one environment modifier type. Each subclass sets
    /// _modifierManagerType in its constructor and applies or reverts its preset; the environment
    /// service gives every manager its preset and the configuration override at initialization.
    /// Modifiers without intensity steps keep the current intensity.
    /// </summary>
    public abstract class ModifiersManager : IModifiersManager
    {
        [Inject] protected IEnvironmentService _envService;

        protected EnvironmentParams.TModifiers _modifierManagerType;

        /// <summary>
        /// The configuration override given at Initialize.
        /// </summary>
        protected EnvironmentConfigurationParams _environmentConfigurationOverride;

        public EnvironmentParams.TModifiers ModifiersType => _modifierManagerType;

        public abstract void SetPresetDefault(IModifierEnvironment modifier);

        public virtual void Initialize(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
            _environmentConfigurationOverride = environmentConfigurationOverride;
        }

        public abstract void Apply(EnvironmentConfigurationParams environmentConfigurationOverride);

        public abstract void Revert();

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// The modifier applies as it is, whatever the intensity.
        /// </summary>
        public virtual List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, EnvironmentParams.TIntensity intensity)
        {
            List<ModifierEnvironment> applied = new List<ModifierEnvironment>();
            ModifierEnvironment modifier = modifierEnvironment as ModifierEnvironment;
            if (modifier != null)
            {
                applied.Add(modifier);
            }
            return applied;
        }

        /// <summary>
        /// No intensity steps: the intensity stays the current one and false is returned.
        /// </summary>
        public virtual bool UpIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity)
        {
            intensity = environmentConfigurationOverride.CurrentIntensity;
            return false;
        }

        /// <summary>
        /// No intensity steps: the intensity stays the current one and false is returned.
        /// </summary>
        public virtual bool DownIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity)
        {
            intensity = environmentConfigurationOverride.CurrentIntensity;
            return false;
        }
    }
}
