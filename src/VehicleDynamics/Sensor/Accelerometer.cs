/*
 * Estimates the vehicle's acceleration from the change in rigidbody velocity, expressed in the
 * vehicle's local frame, and derives normalized versions. Sample first differentiates, then
 * optionally smooths and dead-bands, then clamps and scales for the platform. Last, it scales the
 * raw local value without clamping. SetVehiclePhysics must run first, since it binds the rigidbody
 * and initializes the noise filter.
 */
namespace VehicleDynamics.Sensor {
    using UnityEngine;

    [System.Serializable]
    public class Accelerometer : ISensor, IVehiclePhysicsReliant {

        #region  Private Fields
        const float G_1 = 9.807f;
        Rigidbody rb;
        /// <summary>
        /// Starts at zero, so the first sample counts the whole current velocity as gained in one
        /// step.
        /// </summary>
        Vector3 lastVelocity = Vector3.zero;
        VehiclePhysics.VehicleBase _vehicleBase;
        Vector3 _localAccelerationNormalized;
        #endregion

        #region  Public Fields
        [HideInInspector] public Vector3 accelerationNormalized = Vector3.zero;
        [HideInInspector] public Vector3 localAcceleration = Vector3.zero;
        [HideInInspector] public Vector3 localAccelerationForPlatform = Vector3.zero;
        public Vector3Smoothing noiseFilter;
        public bool doFilterNoise = true;
        public float deadzoneThreshold;

        public Vector3 LocalAccelerationNormalized { get { return _localAccelerationNormalized; } }
        #endregion

        #region  Private Fields
        Vector3 noiseFilteredAcceleration = Vector3.zero;
        #endregion

        #region  MonoBehavior Implementation

        public void Sample() {

            SampleAcceleration();

            if (doFilterNoise) {
                FilterNoise();
                NormalizeForPlatform(noiseFilteredAcceleration);
            }
            else {
                NormalizeForPlatform(localAcceleration);
            }

            _localAccelerationNormalized = Normalize(localAcceleration);

            localAccelerationForPlatform = accelerationNormalized;
        }

        private void SampleAcceleration() {
            Vector3 velocity = rb.velocity;
            // This is sampled from FixedUpdate, where Unity's Time.deltaTime returns the fixed
            // step.
            localAcceleration = (velocity - lastVelocity) / (Time.deltaTime);
            localAcceleration = _vehicleBase.transform.InverseTransformDirection(localAcceleration);

            lastVelocity = velocity;
        }

        private void FilterNoise() {
            noiseFilteredAcceleration = noiseFilter.Smooth(localAcceleration);
            noiseFilteredAcceleration = DeadbandFilter.Filter(noiseFilteredAcceleration, deadzoneThreshold);
        }

        private Vector3 Normalize(Vector3 acc) {
            return acc / G_1;
        }

        private void NormalizeForPlatform(Vector3 acc) {

            // Each axis is clamped to ±9.807 and divided by it, so 14.7 gives 1 and -4.9 gives
            // about -0.5.
            accelerationNormalized.x = NormalizeValueForPlatform(acc.x, G_1);
            accelerationNormalized.y = NormalizeValueForPlatform(acc.y, G_1);
            accelerationNormalized.z = NormalizeValueForPlatform(acc.z, G_1);
        }

        private float NormalizeValueForPlatform(float value, float gravity) {
            return Mathf.Clamp(value, -gravity, gravity) / gravity;
        }
        #endregion

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase) {
            _vehicleBase = vehiclebase;
            rb = vehiclebase.cachedRigidbody;
            noiseFilter.Init();
        }
    }
}
