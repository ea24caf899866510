/*
 * Adds the absolute speed times Time.deltaTime to meters on each sample and derives kilometers
 * from it. distanceRecorder adds a random start between 10000 and 300000 to the kilometers, and
 * SetVehiclePhysics zeroes meters and draws that start anew.
 */
namespace VehicleDynamics.Sensor {
    using UnityEngine;

    [System.Serializable]
    public class Odometer : ISensor, IVehiclePhysicsReliant {

        VehiclePhysics.VehicleBase vehicle;
        [HideInInspector] public float meters;
        [HideInInspector] public float kilometers;
        [HideInInspector] public float distanceRecorder;
        float distanceAtStart;

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase) {
            meters = 0;
            distanceAtStart = Random.Range(10000f, 300000f);
            vehicle = vehiclebase;
        }

        public void Sample() {
            meters += Mathf.Abs(Utils.SpeedInMeterPerSecond(vehicle)) * Time.deltaTime;
            kilometers = meters / 1000;
            distanceRecorder = distanceAtStart + kilometers;
        }
    }
}
