namespace TellaDor.Configuration
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Read access to simulator configuration; TryGetValue returns false when a key cannot be read
    /// as the requested type.
    /// </summary>
    public interface IConfiguration
    {
        bool TryGetValue(string key, out string value);

        bool TryGetValue(string key, out int value);

        bool TryGetValue(string key, out bool value);

        bool TryGetValue(string key, out float value);

        /// <summary>
        /// Overload that reads a key as a string array.
        /// </summary>
        bool TryGetValue(string key, out string[] value);

        /// <summary>
        /// Unlike TryGetValue, this has no success flag, so a caller cannot tell a missing key
        /// apart.
        /// </summary>
        string GetValue(string key);

        /// <summary>
        /// Loads the given parameters by name into the configuration.
        /// </summary>
        void LoadConfigurationParams(Dictionary<string, Param> configParams);

        ParamDB OriginalSimParametersDB { get; }

        FoscamConfigDB FoscamConfigurationDB { get; }

        ConfigurationParamDB ConfigurationParametersDB { get; }

        ResultDB ResultsParametersDB { get; }
        
        WebcamConfigDB WebcamConfigurationDB { get; }

        /// <summary>
        /// Lists of vehicles, scenes, exercises and weathers this product offers.
        /// </summary>
        string[] ProductVehicles { get; }

        string[] ProductScenes { get; }

        string[] ProductExercises { get; }

        string[] ProductWeathers { get; }

        /// <summary>
        /// Exercise templates indexed by string key.
        /// </summary>
        Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB { get; }

        /// <summary>
        /// Typed access to one setting; T must derive from ConfigurableSetting.
        /// </summary>
        T GetSetting<T>() where T : ConfigurableSetting;

        /// <summary>
        /// Settable flag telling whether another simulator instance is already running.
        /// </summary>
        bool IsOtherSimulatorInstanceRunning { get; set; }

        /// <summary>
        /// Process names that checks for other running instances use.
        /// </summary>
        string[] validProcesses { get; set; }

        IConfigInstructor ConfigurationInstructor { get; }

        string Version { get; }
    }
}
