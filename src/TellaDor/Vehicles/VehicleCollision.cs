/*
 * Delegate that passes a Unity collision to its handlers.
 */
using UnityEngine;
namespace TellaDor.Vehicles
{
    public delegate void VehicleCollision(Collision collision);
}
