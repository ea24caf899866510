/*
 * Checks that this GameObject carries the four components a motor vehicle root needs, and stops at
 * the first one missing. The base validation is not called, so a pass depends only on these four
 * component lookups.
 */
using UnityEngine;
using TellaDor.Vehicles;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;

public class MotorVehicleRootValidator : BaseVehicleDescriptor
{
    public override bool ValidateDescriptor()
    {
        if (!HasComponent<UserVehicleMotor>())
        {
            return false;
        }
        if (!HasComponent<MotorVehicle>())
        {
            return false;
        }
        if (!HasComponent<SensorController>())
        {
            return false;
        }
        if (!HasComponent<BaseBreakdownController>())
        {
            return false;
        }
        return true;
    }

    private bool HasComponent<T>() where T : Component
    {
        // A missing SensorController, for example, gives the message "SensorController not found".
        if (GetComponent<T>() == null)
        {
            ValidateMsg = (typeof(T).Name) + " not found";
            return false;
        }
        return true;
    }
}
