namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Clear weather: it adds no effect of its own. Applying it is what clears the sky, because the
    /// environment service reverts the weathers incompatible with it before applying.
    /// </summary>
    public class SunnyManager : ModifiersManager
    {
        SunnyModifier _modifierEnvironmentDefault;

        public SunnyManager()
        {
            _modifierManagerType = EnvironmentParams.TModifiers.SUNNY;
        }
        public override void SetPresetDefault(IModifierEnvironment modifier)
        {
            _modifierEnvironmentDefault = modifier as SunnyModifier;
        }
        public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
        }
        public override void Revert()
        {
        }
    }
}
