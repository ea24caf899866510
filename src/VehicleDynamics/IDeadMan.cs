/*
 * Exposes a single read-write IsDead flag and nothing else.
 */
namespace VehicleDynamics
{
    public interface IDeadMan
    {
        bool IsDead { get; set; }
    }
}
