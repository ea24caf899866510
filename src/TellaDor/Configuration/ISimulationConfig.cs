using System.Collections.Generic;

namespace TellaDor.Configuration
{
	/// <summary>
	/// The simulation's configuration values, loaded in layers (a later load overrides an earlier
	/// one; the restricted load only overrides keys allowed to change) and read by key.
	/// </summary>
	public interface ISimulationConfig
	{
		void LoadConfigurationParameters(Dictionary<string, Param> overrideParameters);
		void LoadConfigurationRestringedParameters(Dictionary<string, Param> overrideParameters);

		bool TryGetValue(string key, out string value);
		bool TryGetValue(string key, out int value);
		bool TryGetValue(string key, out bool value);
		bool TryGetValue(string key, out float value);
		bool TryGetValue(string key, out string[] value);
	}
}
