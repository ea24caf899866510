/*
 * Samples vehicle speed in m/s and keeps a running mean while the vehicle is not off. It derives
 * km/h values and a ratio against max speed, and expresses rigidbody velocity in the vehicle's
 * local frame. SetVehiclePhysics must run before Sample, as it supplies the vehicle, rigidbody,
 * max speed and a fresh mean.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Sensor
{
    [System.Serializable]
    public class Speedometer : ISensor, IVehiclePhysicsReliant
    {
        VehicleBase vehicle;

        [HideInInspector]
        public float speed;
        [HideInInspector]
        public float meanSpeed;
        [HideInInspector]
        public float speedKmPerHour;
        [HideInInspector]
        public float meanSpeedKmPerHour;
        [HideInInspector]
        public float speedNormalized;
        [HideInInspector]
        public Vector3 localVelocity;

        TinyMean mean;

        Rigidbody rb;

        [Header("These settings will be ignore if they could be gotten from vehicle")]

        public float defaultMaxSpeedKmH = 50;

        /// <summary>
        /// Replaced in SetVehiclePhysics by the configured max speed converted to m/s.
        /// </summary>
        float maxSpeed = 38.888889f;

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            rb = vehiclebase.cachedRigidbody;

            // Converts km/h to m/s, so speedNormalized divides like units.
            maxSpeed = Utils.MaxSpeedInKmPerHour(vehicle, defaultMaxSpeedKmH) / Utils.MeterPerSecond2KilometerPerHour;

            mean = new TinyMean();
        }

        public void Sample()
        {
            // m/s
            speed = Mathf.Abs(Utils.SpeedInMeterPerSecond(vehicle));

            // While the vehicle is off, meanSpeed keeps its last value.
            if (!Utils.IsOff(vehicle))
            {
                mean.Add(speed);
                meanSpeed = mean.Mean;
            }

            speedKmPerHour = speed * Utils.MeterPerSecond2KilometerPerHour;
            meanSpeedKmPerHour = meanSpeed * Utils.MeterPerSecond2KilometerPerHour;
            // Not clamped, so it exceeds 1 above max speed.
            speedNormalized = speed / maxSpeed;
            localVelocity = vehicle.transform.InverseTransformDirection(rb.velocity);
        }
    }
}
