/*
 * Typed access to configurable settings: get one by its type T, set one, or list them all as
 * ConfigurableSetting values.
 */
namespace TellaDor.Configuration
{
    using System.Collections.Generic;

    public interface IConfigurationSettings
    {
        T GetSetting<T>() where T : ConfigurableSetting;

        void SetSetting<T>(T setting) where T : ConfigurableSetting;

        List<ConfigurableSetting> GetSettings();
    }
}
