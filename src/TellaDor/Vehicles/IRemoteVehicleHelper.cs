/*
 * Declares read access to a remote vehicle's transform, position, rotation, graphic object and
 * breakdown list, plus component lookup on that graphic object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Vehicles
{
    public interface IRemoteVehicleHelper
    {
        Transform Transform { get; }
        Vector3 Position { get; }
        Quaternion Rotation { get; }
        GameObject GraphicVehicle { get; }
        List<VehicleDynamics.Breakdown.Id> VehicleBreakdownsList { get; }

        T GetComponentInGraphicVehicle<T>();
    }
}
