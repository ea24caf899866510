using System.Collections.Generic;

namespace TellaDor.Configuration
{
	/// <summary>
	/// Configuration structure Setting
	/// </summary>
	public interface IConfigurationSettings
	{
		/// <summary>
		/// Gets Setting.
		/// </summary>
		T GetSetting<T>() where T : ConfigurableSetting;

		/// <summary>
		/// Sets Setting.
		/// </summary>
		void SetSetting<T>(T setting) where T : ConfigurableSetting;
		
		/// <summary>
		/// Gets all settings.
		/// </summary>
		List<ConfigurableSetting> GetSettings();
	}
}
