/*
 * Applies a fixed brake torque to every wheel in each physics step where the automatic gearbox
 * reports park.
 */
using UnityEngine;
using VehiclePhysics;
using TellaDor.Vehicles;

namespace VehicleDynamics
{
    public class BrakeAllWheelsOnParkingMode : IUserVehicleBehaviourDeprecated
    {
        private IGearbox gearbox;
        private IWheels wheels;

        public float brakeTorque = 5000f;

        public BrakeAllWheelsOnParkingMode(IVehicle vehicle, BaseUserVehicle motorVehicle = null)
        {
            // The gearbox comes from the optional motorVehicle's dynamics when one is given,
            // otherwise from the vehicle itself.
            if (ObjectUtil.IsNull(motorVehicle)) {
                gearbox = vehicle.GetInteriorComponent<IGearbox>();
            } else {
                gearbox = motorVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            }

            // Fallback: search every IVehicle under motorVehicle's parent, inactive ones included,
            // and keep the first gearbox found. If none has one, gearbox stays null and no braking
            // happens.
            if (ObjectUtil.IsNull(gearbox) && ObjectUtil.IsNotNull(motorVehicle)) {
                IVehicle[] vehicles = motorVehicle.transform.parent.gameObject.GetComponentsInChildren<IVehicle>(true);
                foreach (IVehicle vehicleHasGearbox in vehicles) {
                    gearbox = vehicleHasGearbox.GetInteriorComponent<IGearbox>();
                    if (ObjectUtil.IsNotNull(gearbox)) break;
                }
            }

            // Wheels always come from the vehicle argument, even when the gearbox was found
            // elsewhere.
            wheels = vehicle.GetInteriorComponent<IWheels>();
        }

        public void OnFixedUpdate()
        {
            if (ObjectUtil.IsNotNull(gearbox) && GearboxEnumUtils.ToVPAutomaticGear(gearbox.GetAutomaticMode()) == VehiclePhysics.Gearbox.AutomaticGear.P) {
                wheels.ApplyBrakeTorqueToAllWheels(brakeTorque);
            }
        }

        public void OnUpdate() { }
    }
}
