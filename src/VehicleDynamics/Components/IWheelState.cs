/*
 * Holds per-wheel contact and force state as mutable properties, so one step can write the ground
 * hit, suspension, velocities, slip, tire forces and torques while other code reads them. Steering
 * and ground material sit alongside the contact data.
 */
using VehiclePhysics;
using UnityEngine;

namespace VehicleDynamics.Components
{
    public interface IWheelState
    {
        bool Steerable { get; set; }

        float steerAngle { get; set; }
        bool grounded { get; set; }
        WheelHit hit { get; set; }
        GroundMaterial groundMaterial { get; set; }
        GroundMaterialHit lastGroundHit { get; set; }
        float contactDepth { get; set; }
        float suspensionCompression { get; set; }
        float downforce { get; set; }
        float contactAngle { get; set; }
        float contactSpeed { get; set; }
        float damperForce { get; set; }
        float lastContactDepth { get; set; }
        Vector3 wheelVelocity { get; set; }
        Vector3 surfaceForce { get; set; }
        Vector2 localWheelVelocity { get; set; }
        Vector2 localSurfaceForce { get; set; }
        Vector2 externalTireForce { get; set; }
        /// <summary>
        /// Has no setter, unlike angularVelocity beside it. It and wheelColName are the only
        /// read-only members, so implementers control how both change.
        /// </summary>
        float angularPosition { get; }
        float angularVelocity { get; set; }
        Vector2 tireForce { get; set; }
        float reactionTorque { get; set; }
        Vector2 tireSlip { get; set; }
        float combinedTireSlip { get; set; }
        Vector2 lastTireForce { get; set; }
        float driveTorque { get; set; }
        float brakeTorque { get; set; }
        string wheelColName { get; }
        float normalizedload { get; set; }
    }
}
