namespace TellaDor.Configuration
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Read access to simulator configuration; TryGetValue returns false when a key cannot be read
    /// as the requested type.
    /// </summary>
    public partial interface IConfiguration
    {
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

        string Version { get; }
    }
}
