/*
 * Keeps two type-keyed stores of settings that services push in: one for global scope and one for
 * scene scope. Write hands each setting from an IConfigurationSettings both dictionaries by
 * reference, through the setting's own Write. GetSetting reads settings back by exact type, from
 * the scene store only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Configuration
{
    public class ConfigurableSettingsManager
    {
        // We have two sets of setting, those used by global services and those used by scene services
        // Initially the GameSettings is only used by sceneServices
        private Dictionary<Type, ConfigurableSetting> _globalConfig = null;
        private Dictionary<Type, ConfigurableSetting> _sceneConfig = null;

        public ConfigurableSettingsManager()
        {
            _globalConfig = new Dictionary<Type, ConfigurableSetting>();
            _sceneConfig = new Dictionary<Type, ConfigurableSetting>();
        }

        /// <summary>
        /// A global service's settings go into both stores, so GetSetting, which reads only the
        /// scene store, finds them too. Other services reach only the scene store.
        /// </summary>
        public void Write(Services.IService service, IConfigurationSettings settings)
        {
            List<ConfigurableSetting> configurableSettings = settings.GetSettings();
            for (int i = 0; i < configurableSettings.Count; i++)
            {
                ConfigurableSetting setting = configurableSettings[i];
                if (service is Services.IGlobalService)
                {
                    setting.Write(ref _globalConfig);
                    setting.Write(ref _sceneConfig);
                }
                else
                {
                    setting.Write(ref _sceneConfig);
                }
            }
        }

        /// <summary>
        /// Looks up by the exact type argument. A type with no entry logs a warning and returns
        /// null.
        /// </summary>
        public T GetSetting<T>() where T : ConfigurableSetting
        {
            Type type = typeof(T);
            if (_sceneConfig == null || !_sceneConfig.ContainsKey(type))
            {
                Debug.LogWarning($" No existe setting definido para {type}");
                return default;
            }

            return (T)_sceneConfig[type];
        }
    }
}
