/*
 * Estimates a steering self-alignment value from the difference in longitudinal slip across the
 * contact patch of each grounded steerable wheel. Each WheelData reads one wheel's state by index
 * from the bound VehicleBase and stores its torque, load and grip. Sample sums torques and grips
 * over all wheels, averages the grip over the grounded steerable ones and scales the result.
 * SetVehiclePhysics must run before Sample to build the wheel list.
 */
using VehiclePhysics;

namespace VehicleDynamics.Sensor {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using NorvoVia;

    [Serializable]
    public class SelftAlignmentTorque : ISensor, IVehiclePhysicsReliant {

        VehicleBase vehicle;

        public float logicalTireWidth = 0.3f;
        [Range(0f, 2f)] public float weightIntensity = 1.5f;
        [Range(0f, 1f)] public float nonLinearBias = 0.7f;
        [Range(0f, 2f)] public float forceIntensity = 1f;
        [HideInInspector] public float normalizedSelfAlignment;
        [HideInInspector] public float rawSelfAlignment;

        List<WheelData> wheelsData = new List<WheelData>();

        public void Sample() {

            // Wheels that are not both grounded and steerable are reset to zero, so they add
            // nothing to the sums below.
            wheelsData.ForEach(w => w.ComputeAligmentTorque(logicalTireWidth, weightIntensity));

            float totalSelfAlignmentTorque = 0;
            float totalGripRatio = 0;

            for (int i = 0, count = wheelsData.Count; i < count; i++) {
                totalSelfAlignmentTorque += wheelsData[i].selfAlignmentTorque;
                totalGripRatio += wheelsData[i].gripRatio;
            }

            var steerWheels = wheelsData.Count(w => w.IsSteerable());

            // With no grounded steerable wheels both sums are 0, so the raw value is 0 and no
            // division happens. For example, grips 1 and 0.8 with torques 0.2 and 0.1 give a mean
            // grip of 0.9 and, at forceIntensity 1, a raw value of 0.27.
            if (steerWheels > 0) {
                totalGripRatio /= steerWheels;
            }
     
            rawSelfAlignment = totalSelfAlignmentTorque * forceIntensity * totalGripRatio;
            normalizedSelfAlignment = BiasedRatio.BiasedLerpRaw( rawSelfAlignment, nonLinearBias);
        }

        private void InitializeWheelData() {
            // The list is created with a capacity equal to the wheel count, and the loop runs to
            // that capacity, giving one entry per wheel index.
            wheelsData = new List<WheelData>(vehicle.wheelState.Length);

            for (int i = 0; i < wheelsData.Capacity; i++) {

                var wheelData = new WheelData(vehicle, i);
                wheelsData.Add(wheelData);
            }
        }

        public void SetVehiclePhysics(VehicleBase v) {

            var previousVehicle = vehicle;
            vehicle = v;

            // Rebuilt when the vehicle or the wheel count changes, so every entry refers to the
            // current VehicleBase.
            if (!ReferenceEquals(previousVehicle, vehicle) || vehicle.wheelState.Length != wheelsData.Count) {
                InitializeWheelData();
            }
        }

        [Serializable]
        public class WheelData {
            public float selfAlignmentTorque;
            public float weightRatio;
            public float gripRatio;

            readonly VehicleBase vehicle;
            readonly int wheelIndex;

            public WheelData(VehicleBase vehicle, int wheelIndex) {
                this.wheelIndex = wheelIndex;
                this.vehicle = vehicle;
                Reset();
            }

            VehicleBase.WheelState WheelState {
                get {
                    return vehicle.wheelState[wheelIndex];
                }
            }

            public bool IsSteerable() {
                return WheelState.grounded && WheelState.steerable;
            }

            public void ComputeAligmentTorque(float logicalTireWidth, float weightIntensity) {

                if (IsSteerable()) {

                    VehicleBase.WheelState wheelState = WheelState;

                    Vector3 frictionPoint = wheelState.wheelCol.visualHit.point;
                    // Offsets half the logical width to each side along the sideways direction,
                    // for example 0.15 each way at the default width of 0.3.
                    Vector3 toTireDir = wheelState.hit.sidewaysDir * logicalTireWidth * 0.5f;

                    Vector3 leftPoint = frictionPoint - toTireDir;
                    Vector3 rightPoint = frictionPoint + toTireDir;

                    Vector3 leftTangentVelocity = wheelState.wheelCol.GetTangentVelocity(leftPoint, wheelState.hit.normal, wheelState.hit.collider.attachedRigidbody);
                    Vector3 rightTangentVelocity = wheelState.wheelCol.GetTangentVelocity(rightPoint, wheelState.hit.normal, wheelState.hit.collider.attachedRigidbody);

                    // Slip at each edge is the ground tangent speed along the forward direction
                    // minus the rim speed, which is angular velocity times radius.
                    float leftSlip = Vector3.Dot(wheelState.hit.forwardDir, leftTangentVelocity) - (wheelState.angularVelocity * wheelState.wheelCol.radius);
                    float rightSlip = Vector3.Dot(wheelState.hit.forwardDir, rightTangentVelocity) - (wheelState.angularVelocity * wheelState.wheelCol.radius);

                    // Grip defaults to 1 when the wheel has no ground material.
                    gripRatio = wheelState.groundMaterial != null ? wheelState.groundMaterial.grip : 1f;
                    weightRatio = wheelState.normalizedLoad;

                    // Torque comes only from a slip difference between the edges; equal slip on
                    // both sides gives 0.
                    selfAlignmentTorque = wheelState.normalizedLoad * weightIntensity * (rightSlip - leftSlip);
                }
                else {
                    Reset();
                }
            }

            private void Reset() {
                selfAlignmentTorque = 0;
                weightRatio = 0;
                gripRatio = 0;
            }
        }
    }
}
