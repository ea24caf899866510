using System.Collections.Generic;
using VehicleDatabase;
using TellaDor.Services;
using static VehicleDynamics.Cargo;

namespace VehicleFactory
{
    /// <summary>
    /// The wind values are strings taken from the menu settings.
    /// </summary>
    public interface IVehicleConfigurationParserService: ISceneService
    {
        /// <summary>
        /// The vehicle configuration information as seen from the UI
        /// </summary>
        ParsedSettings MotorVehicleParsedSettings { get; }

        /// <summary>
        /// The array indexing all the trailers configuration
        /// </summary>
        List<ParsedSettings> TrailersCreationSettings { get; }

        /// <summary>
        /// The data of the generalities of the complete vehicle
        /// </summary>
        UserVehicleHelper UserVehicle { get; }

        /// <summary>
        /// Number of trailers configured
        /// </summary>
        int TrailerCount { get; }

        /// <summary>
        /// The ambient wind intensity
        /// </summary>
        string WindIntesity { get; }

        /// <summary>
        /// The ambient wind direction
        /// </summary>
        string WindDirection { get; }

        /// <summary>
        /// The ambient wind space
        /// </summary>
        string WindSpace { get; }

        /// <summary>
        /// Converts dynamics values into their menu strings.
        /// </summary>
        string ParseLongitudinalLoadFromDynamicsToMenu(LoadPosition currentValue);
        string ParseLateralLoadFromDynamicsToMenu(LoadPosition currentValue);
        string ParseVerticalLoadFromDynamicsToMenu(LoadPosition currentValue);
        string ParseViscosityLevelFromDynamicsToMenu(ViscosityMode currentValue);
    }
}
