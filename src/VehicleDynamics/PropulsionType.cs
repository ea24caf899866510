/*
 * Tells wheeled propulsion apart from tracked propulsion.
 */
namespace VehicleDynamics
{
    public enum PropulsionType
    {
        Wheels,
        Tracks
    }
}
