namespace TellaDor.Configuration
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The typed settings, the other-instance check and the version of the simulator configuration
    /// (its values are read through IConfiguration.cs).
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
