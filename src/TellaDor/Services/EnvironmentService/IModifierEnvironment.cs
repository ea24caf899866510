/*
 * Modifier identity: a settable configuration id and a read-only TModifiers type.
 */
namespace TellaDor.Services.EnvironmentService
{
    public interface IModifierEnvironment
    {
        string ConfigurationId { get; set; }

        EnvironmentParams.TModifiers ModifierType { get; }
    }
}
