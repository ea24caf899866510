/*
 * Reads Euler angles from a platform target transform or the vehicle transform and maps them to
 * signed degrees. It normalizes each axis by maxAngles through BiasedRatio and derives a slope
 * value from the X angle. SetVehiclePhysics picks the source transform and must run before Sample.
 * Sample fills raw, then normalized, then slope, because the later two read rotationRaw.
 */
namespace VehicleDynamics.Sensor {
    using UnityEngine;
    using NorvoVia;

    [System.Serializable]
    public class Rotation : ISensor, IVehiclePhysicsReliant {

        /// <summary>
        /// Normalisation divides by these angles; an axis whose angle is zero reads 0.
        /// </summary>
        [Vector3RangeAttribute(30, 180, 30)] public Vector3 maxAngles;
        [Vector3RangeAttribute(0, 1)] public Vector3 nonLinearBias = 0.5f * Vector3.one;
        [HideInInspector] public Vector3 rotationRaw = Vector3.zero;
        [HideInInspector] public Vector3 rotationNormalized = Vector3.zero;
        [HideInInspector] public float slopePercentage;

        Transform transform;
        bool _getRotationFromPlatformTarget;
        bool _useLocalEurlerAngles;

        public void Sample() {
            SampleRotationRaw();
            SampleRotationNormalized();
            SampleSlope();
        }

        private void SampleRotationRaw() {
            // World angles are used only with a platform target whose descriptor does not ask for
            // local angles; every other case reads local angles.
            Vector3 eurlerAngles = _getRotationFromPlatformTarget && _useLocalEurlerAngles == false ? transform.eulerAngles : transform.localEulerAngles;
            NegativeAngles(ref eurlerAngles);
            rotationRaw = eurlerAngles;
        }

        private void NegativeAngles(ref Vector3 eurlerAngles) {
            eurlerAngles.x = NegativeAngle(eurlerAngles.x);
            eurlerAngles.y = NegativeAngle(eurlerAngles.y);
            eurlerAngles.z = NegativeAngle(eurlerAngles.z);
        }

        private float NegativeAngle(float angle) {
            // Unity reports angles from 0 to 360, so 350 becomes -10 while 180 stays 180.
            if (angle > 180f) {
                return angle - 360f;
            }

            return angle;
        }

        private void SampleRotationNormalized() {
            rotationNormalized = rotationRaw;
            rotationNormalized.x = NormalizeAngle(rotationNormalized.x, maxAngles.x, nonLinearBias.x);
            rotationNormalized.y = NormalizeAngle(rotationNormalized.y, maxAngles.y, nonLinearBias.y);
            rotationNormalized.z = NormalizeAngle(rotationNormalized.z, maxAngles.z, nonLinearBias.z);
        }

        private float NormalizeAngle(float angle, float maxAngle, float bias) {
            if (maxAngle == 0f) {
                return 0f;
            }

            // The ratio is not clamped here; for example, 15 against a maximum of 30 passes 0.5 to
            // BiasedLerpRaw.
            return BiasedRatio.BiasedLerpRaw(angle / maxAngle, bias);
        }

        void SampleSlope() {
            // The pitch is converted to radians, made positive and capped at 1 before taking its
            // tangent. So -10 degrees gives about 0.176, and any pitch beyond about 57.3 degrees
            // gives tan(1), about 1.557.
            float slopeAngle = rotationRaw.x;
            slopeAngle *= Mathf.Deg2Rad;
            slopeAngle = Mathf.Abs(slopeAngle);
            slopeAngle = Mathf.Clamp01(slopeAngle);

            slopePercentage = Mathf.Tan(slopeAngle);
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase) {
            _getRotationFromPlatformTarget = vehiclebase.GetComponent<PlatformTargetReferenceDescriptor>() != null;

            if (_getRotationFromPlatformTarget) {
                _useLocalEurlerAngles = vehiclebase.GetComponent<PlatformTargetReferenceDescriptor>().UseLocalEulerAngles;
            }

            transform = _getRotationFromPlatformTarget ? vehiclebase.GetComponent<PlatformTargetReferenceDescriptor>().PlatformTarget : vehiclebase.transform;
        }
    }
}
