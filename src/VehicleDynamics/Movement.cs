/*
 * Six movement directions: up, down, left, right, pitch up and pitch down.
 */
namespace VehicleDynamics
{
    public enum Movement
    {
        UP,
        DOWN,
        L,
        R,
        PITCH_UP,
        PITCH_DOWN
    }
}
