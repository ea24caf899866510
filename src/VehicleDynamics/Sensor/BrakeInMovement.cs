/*
 * Sets brakeInMov only when the absolute speed exceeds 1 and the raw brake input divided by 10000
 * exceeds 0.1, so the raw value must pass 1000; otherwise it is false.
 */
namespace VehicleDynamics.Sensor {
    using UnityEngine;
    using VehiclePhysics;
    using NorvoVia;

    [System.Serializable]
    public class BrakeInMovement : IVehicleReliant, ISensor {

        VehiclePhysics.VehicleBase vehicle;

        public bool brakeInMov;

        public void SetVehicle(Vehicle vehicle) {
            brakeInMov = false;
            this.vehicle = vehicle.VehicleBase;
        }

        public void Sample() {

            if (Mathf.Abs(vehicle.speed) > 1f && vehicle.data.Get(Channel.Input, InputData.Brake) / 10000.0f > 0.1f) {
                brakeInMov = true;
                return;
            }

            brakeInMov = false;
        }
    }
}
