using System;
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// Basic abstraction to the vehicle rigidbody
    /// </summary>
    public interface IVehicleRigidbody : IComponent
    {
        /// <summary>
        /// Current vehicle mass in kilograms
        /// </summary>
        float Mass { get; }

        /// <summary>
        /// The vehicle intertia tensor rotation (rotates coordinate space from the local space)
        /// </summary>
        Quaternion InertiaTensorRotation { get; }

        /// <summary>
        /// The magnitud of the vehicle intertia tensor. Relates torque with angular acceleration.
        /// </summary>
        Vector3 IntertiaTensor { get; }

        /// <summary>
        /// The speed inside the vehicle frame of reference
        /// </summary>
        /// <returns></returns>
        float SpeedInMeterPerSecond();

        /// <summary>
        /// Converts the speed inside the vehicle frame of reference to kilometers per hour
        /// </summary>
        /// <returns></returns>
        float SpeedInKilometersPerHour();
        /// <summary>
        /// The force is given in the vehicle's local space, as the name Relative says.
        /// </summary>
        void AddRelativeForce(Vector3 forceVector);

        /// <summary>
        /// Action that provides collision data. (filtered by minimun of 15cm of depth contact and maximun number of contact in a frame = 6)
        /// </summary>
        event Action<CollisionData> OnVehicleCollision;

        /// <summary>
        /// Action who receives only vehicle impact collider
        /// </summary>
        event Action<Collider> OnVehicleRawCollision;

        /// <summary>
        /// Vehicle Trigger collider event
        /// </summary>
        event Action<Collider> OnVehicleTrigger;
    }
}
