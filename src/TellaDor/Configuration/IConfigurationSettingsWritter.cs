/*
 * Writes out an IConfigurationSettings instance, which is named here by its fully qualified name.
 */
namespace TellaDor.Configuration
{
    public interface IConfigurationSettingsWritter
    {
        void Write(TellaDor.Configuration.IConfigurationSettings configurationSettings);
    }
}
