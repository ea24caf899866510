/*
 * Extends IEngine with a normalised vibration, engine and refrigerant temperatures, and a
 * read-write PowerTrainEnabled flag.
 */
namespace VehicleDynamics
{
    public interface IEngineExtended : IEngine
    {
        float NormalizedEngineVibration { get; }
        float engineTemperature { get; }
        float refrigerantTemperature { get; }
        bool PowerTrainEnabled { get; set; }
    }
}
