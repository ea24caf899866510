using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Read-only tilt readings; ApplyParsedSettings takes a single flag from the parsed settings.
    /// </summary>
    public interface IInclinometer : IComponent
    {
        float Rolling { get; }
        float Pitching { get; }
        float MaxRolling { get; }
        float MaxPitching { get; }
        float Slope { get; }
        float Grade { get; }
        bool IsInclinometerEnabled { get; }

        /// <summary>
        /// Function to change the inclinometer parameter with the parameters defined on other scripts
        /// </summary>
        /// <param name="parsedSettingsInclinometer"></param>
        void ApplyParsedSettings(bool parsedSettingsInclinometer);
    }
}
