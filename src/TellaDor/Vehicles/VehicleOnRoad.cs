/*
 * Delegate that reports whether the vehicle is on the road.
 */
namespace TellaDor.Vehicles
{
    public delegate void VehicleOnRoad(bool isOnRoad);
}
