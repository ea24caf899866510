/*
 * Manager for one modifier type: it sets a default preset, initializes from and applies
 * configuration overrides, reverts and disposes, enables a modifier at a given intensity, and
 * raises or lowers intensity.
 */
using System.Collections.Generic;

namespace TellaDor.Services.EnvironmentService
{
    public interface IModifiersManager
    {
        EnvironmentParams.TModifiers ModifiersType { get; }
        void SetPresetDefault(IModifierEnvironment modifier);
        void Initialize(EnvironmentConfigurationParams environmentConfigurationOverride);
        void Apply(EnvironmentConfigurationParams environmentConfigurationOverride);
        void Revert();
        void Dispose();

        List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, EnvironmentParams.TIntensity intensity);
        /// <summary>
        /// Both step methods return a bool and report the resulting intensity through an out
        /// parameter, which C# forces an implementation to assign on every return path.
        /// </summary>
        bool UpIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity);
        bool DownIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity);
    }
}
