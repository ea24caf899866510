/*
 * Holds at most one ConfigurableSetting per type, set and read through the generic type argument.
 * GetSettings hands the whole set to a ConfigurableSettingsManager's Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Configuration
{
	public class ConfigurationSettings : IConfigurationSettings
	{
		private CameraScenerySetting CameraScenerySetting;
		private Dictionary<Type, ConfigurableSetting> _settings = new Dictionary<Type, ConfigurableSetting>();

		public T GetSetting<T>() where T : ConfigurableSetting
		{
			Type type = typeof(T);
			if (_settings == null || !_settings.ContainsKey(type))
			{
				Debug.LogWarning(String.Format("No existe setting definido para {0}", type));
				return default(T);
			}

			return (T) _settings[type];
		}

		/// <summary>
		/// Keyed by the compile-time T. A later call with the same T replaces the earlier setting,
		/// and a subclass stored as its base type is found only under the base type.
		/// </summary>
		public void SetSetting<T>(T setting) where T : ConfigurableSetting
		{
			_settings[typeof(T)] = setting;
		}

		public List<ConfigurableSetting> GetSettings()
		{
			// Returns a new list, so changes to it do not alter the stored settings.
			return _settings.Values.ToList();
		}
	}
}
