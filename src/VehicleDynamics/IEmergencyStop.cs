/*
 * Exposes a single read-write Stopped flag.
 */
namespace VehicleDynamics
{
    public interface IEmergencyStop
    {
        bool Stopped { get; set; }
    }
}
