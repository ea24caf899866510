/*
 * Sets a vibration level of one while ABS is engaged and the brake is pressed, zero otherwise.
 * SetVehiclePhysics must supply the vehicle before Sample runs.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Sensor
{
    [System.Serializable]
    public class AbsVibration : ISensor
    {
        VehicleBase vehicle;

        [HideInInspector]
        public float vibrationNormalized;

        public void Sample()
        {
            ComputeVibrationNormalized();
        }

        void ComputeVibrationNormalized()
        {
            bool isOn = vehicle.data.Get(Channel.Vehicle, VehicleData.AbsEngaged) == 1;
            // A raw brake value above 1000 counts as braking, since 1000 / 10000 = 0.1.
            bool isBraking = (vehicle.data.Get(Channel.Input, InputData.Brake) / 10000f) > 0.1f;

            vibrationNormalized = isBraking && isOn ? 1 : 0;
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicle = v;
        }
    }
}
