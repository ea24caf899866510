/*
 * Serializable motor vehicle type that adds no members to Vehicle.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class MotorVehicle : Vehicle { }
}
