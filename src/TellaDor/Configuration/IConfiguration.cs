using TellaDor.Configuration;
using System.Collections.Generic;

namespace TellaDor.Configuration
{
	/// <summary>
	/// Interface for IConfiguration. 
	/// </summary>
	public partial interface IConfiguration
	{
		/// <summary>
		/// Gets the default timeout for closing popups
		/// </summary>
		float ClosePopupDefaultTimeout { get; } 

		/// <summary>
		/// Null until product initialization has run.
		/// </summary>
		IProductModel ProductModel { get; }

		/// <summary>
		/// Gets the DB of the original sim parameters (those set up from the devkit)
		/// </summary>
		ParamDB OriginalSimParametersDB { get; }

		/// <summary>
		/// Gets the DB of the configuration parameters (those defined through the xml and customizable from the settings menu)
		/// </summary>
		ConfigurationParamDB ConfigurationParametersDB { get; }

		/// <summary>
		/// Gets the params DB.
		/// </summary>
		ResultDB ResultsParametersDB { get; }

		/// <summary>
		/// Gets the configuration for instructor vehicle
		/// </summary>
		IConfigInstructor ConfigurationInstructor { get; }

		/// <summary>
		/// Null on non-PI products, or when the config file is missing.
		/// </summary>
		FoscamConfigDB FoscamConfigurationDB { get; }

		/// <summary>
		/// Null on non-PI products.
		/// </summary>
		WebcamConfigDB WebcamConfigurationDB { get; }

		/// <summary>
		/// Loads the application xml.
		/// </summary>
		void InitializeApplicationValues();

		/// <summary>
		/// Get value by key.
		/// Unlike TryGetValue, this has no success flag, so a caller cannot tell a missing key apart.
		/// </summary>
		string GetValue(string key);
		
		/// <summary>
		/// Each TryGetValue returns false when a key cannot be read as the requested type.
		/// </summary>
		bool TryGetValue(string key, out string value);
		
		bool TryGetValue(string key, out bool value);
		bool TryGetValue(string key, out float value);
		bool TryGetValue(string key, out int value);
		/// <summary>
		/// Overload that reads a key as a string array.
		/// </summary>
		bool TryGetValue(string key, out string[] value);

		/// <summary>
		/// Throws if the key is in no configuration layer. When a values list exists, its first
		/// element is returned.
		/// </summary>
		string GetStrValue(string key);

		/// <summary>
		/// Throws if the key is in no layer.
		/// </summary>
		string[] GetStrDomain(string key);

		float GetFloatValue(string key);

		int GetIntValue(string key);

		/// <summary>
		/// Lists of vehicles, scenes, exercises and weathers this product offers.
		/// </summary>
		string[] ProductVehicles { get; }

		string[] ProductScenes { get; }

		string[] ProductWeathers { get; }

		string[] ProductExercises { get; }

		/// <summary>
		/// Exercise templates indexed by string key.
		/// </summary>
		Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB { get; }
		
		/// <summary>
		/// Loads the given parameters by name into the configuration.
		/// </summary>
		void LoadConfigurationParams(Dictionary<string, Param> configParams);
	}
}
