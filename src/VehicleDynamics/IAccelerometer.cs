/*
 * Adds velocity, acceleration and two collision acceleration figures to IComponent, plus an event
 * with a float value for high acceleration.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IAccelerometer : IComponent
    {
        event System.Action<float> OnHighAcceleration;
        Vector3 Velocity { get; }
        Vector3 Acceleration { get; }
        float CollisionAccelerationMagnitude { get; }
        float CollisionAccelerationAverage { get; }
    }
}
