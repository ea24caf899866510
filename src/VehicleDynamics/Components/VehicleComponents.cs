/*
 * Provides IVehicleRigidbody and IVehicleSizeQuery implementations that return fixed defaults,
 * plus an IWheelState adapter over VehicleBase.WheelState. The basic classes hold no state beyond
 * getter-only properties, which keep their default values, and their methods return constants.
 * VehicleDynamicWheelState reads and writes through the wrapped wheel state, so its values change
 * as the physics updates that object. Breakdown code casts wheel states to it to reach the wheel
 * collider.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.Components
{
    public class BasicVehicleRigidbody : IVehicleRigidbody
    {
        public float Mass { get; }
        public Quaternion InertiaTensorRotation { get; }
        public Vector3 IntertiaTensor { get; }

        /// <summary>
        /// Speed is always 0 in both units, and AddRelativeForce below ignores its argument.
        /// </summary>
        public float SpeedInMeterPerSecond() => 0;
        public float SpeedInKilometersPerHour() => 0;

        public void AddRelativeForce(Vector3 forceVector)
        {
        }

        public event System.Action<CollisionData> OnVehicleCollision;
        public event System.Action<Collider> OnVehicleRawCollision;
        public event System.Action<Collider> OnVehicleTrigger;
    }

    public class BasicVehicleSizeQuery : IVehicleSizeQuery
    {
        public Vector3 Size { get; }
        public Vector3 LocalCenter { get; }
        public Vector3 LocalFrontPosition { get; }
        public Vector3 LocalBackPosition { get; }
        public float Width { get; }
        public float Length { get; }
        public float Height { get; }
        public Bounds Bounds { get; }

        public Vector3 GetCenter()
        {
            return Vector3.zero;

        }

        public Vector3[] GetWorldCorners()
        {
            // Returns the four unit direction vectors, not positions derived from Bounds or Size.
            return new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right };
        }
    }

    public class VehicleDynamicWheelState : IWheelState
    {
        /// <summary>
        /// Every property below except angularPosition and wheelColName reads and writes this
        /// object directly.
        /// </summary>
        private readonly VehicleBase.WheelState _wheelState;

        public VPWheelCollider wheelCol;
        
        public VehicleDynamicWheelState(VehicleBase.WheelState wheelState)
        {
            _wheelState = wheelState;
            // Copied once: if the wrapped state's wheelCol is later replaced, this field keeps the
            // old collider, while angularPosition and wheelColName follow the new one.
            wheelCol = wheelState.wheelCol;
        }

        public bool Steerable { get => _wheelState.steerable; set => _wheelState.steerable = value; }
        public float steerAngle { get => _wheelState.steerAngle; set => _wheelState.steerAngle = value; }
        public bool grounded { get => _wheelState.grounded; set => _wheelState.grounded = value; }
        public WheelHit hit { get => _wheelState.hit; set => _wheelState.hit = value; }
        public GroundMaterial groundMaterial { get => _wheelState.groundMaterial; set => _wheelState.groundMaterial = value; }
        public GroundMaterialHit lastGroundHit { get => _wheelState.lastGroundHit; set => _wheelState.lastGroundHit = value; }
        public float contactDepth { get => _wheelState.contactDepth; set => _wheelState.contactDepth = value; }
        public float suspensionCompression { get => _wheelState.suspensionCompression; set => _wheelState.suspensionCompression = value; }
        /// <summary>
        /// The name differs from its source: downforce maps to suspensionLoad on the wrapped state.
        /// </summary>
        public float downforce { get => _wheelState.suspensionLoad; set => _wheelState.suspensionLoad = value; }
        public float contactAngle { get => _wheelState.contactAngle; set => _wheelState.contactAngle = value; }
        public float contactSpeed { get => _wheelState.contactSpeed; set => _wheelState.contactSpeed = value; }
        public float damperForce { get => _wheelState.damperForce; set => _wheelState.damperForce = value; }
        public float lastContactDepth { get => _wheelState.lastContactDepth; set => _wheelState.lastContactDepth = value; }
        public Vector3 wheelVelocity { get => _wheelState.wheelVelocity; set => _wheelState.wheelVelocity = value; }
        public Vector3 surfaceForce { get => _wheelState.surfaceForce; set => _wheelState.surfaceForce = value; }
        public Vector2 localWheelVelocity { get => _wheelState.localWheelVelocity; set => _wheelState.localWheelVelocity = value; }
        public Vector2 localSurfaceForce { get => _wheelState.localSurfaceForce; set => _wheelState.localSurfaceForce = value; }
        public Vector2 externalTireForce { get => _wheelState.externalTireForce; set => _wheelState.externalTireForce = value; }
        /// <summary>
        /// Read-only and taken from the collider rather than the wheel state, so it needs the
        /// wrapped wheelCol to be non-null.
        /// </summary>
        public float angularPosition => _wheelState.wheelCol.angularPosition;
        public float angularVelocity { get => _wheelState.angularVelocity; set => _wheelState.angularVelocity = value; }
        public Vector2 tireForce { get => _wheelState.tireForce; set => _wheelState.tireForce = value; }
        public float reactionTorque { get => _wheelState.reactionTorque; set => _wheelState.reactionTorque = value; }
        public Vector2 tireSlip { get => _wheelState.tireSlip; set => _wheelState.tireSlip = value; }
        public float combinedTireSlip { get => _wheelState.combinedTireSlip; set => _wheelState.combinedTireSlip = value; }
        public Vector2 lastTireForce { get => _wheelState.lastTireForce; set => _wheelState.lastTireForce = value; }
        public float driveTorque { get => _wheelState.driveTorque; set => _wheelState.driveTorque = value; }
        public float brakeTorque { get => _wheelState.brakeTorque; set => _wheelState.brakeTorque = value; }
        /// <summary>
        /// Gives a question mark when no collider is assigned, so it can serve as a label even
        /// without one.
        /// </summary>
        public string wheelColName => _wheelState.wheelCol != null ? _wheelState.wheelCol.gameObject.name : "?";
        /// <summary>
        /// Maps to normalizedLoad on the wrapped state.
        /// </summary>
        public float normalizedload { get => _wheelState.normalizedLoad; set => _wheelState.normalizedLoad = value; }
    }
}
