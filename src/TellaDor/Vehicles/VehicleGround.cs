/*
 * Delegate that reports whether the vehicle is on the ground.
 */
namespace TellaDor.Vehicles
{
    public delegate void VehicleOnGround(bool isOnGround);
}
