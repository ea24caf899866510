/*
 * Captures one impact. It converts the impact speed from m/s to km/h and classifies it as Hard at
 * or above HardCollisionSpeed and Soft below, and it keeps the collider that was hit and the world
 * contact point.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public class CollisionData
    {
        public const float HardCollisionSpeed = 50f;

        private float speedInKmPerHour;
        private CollisionType type;

        public float SpeedInKmPerHour => speedInKmPerHour;
        public CollisionType Type => type;
        public Vector3 ContactPoint { get; private set; }
        public Collider LastContactedCollider { get; private set; }

        public CollisionData(float speedMeterPerSeconds, Collider lastCollider, Vector3 contactPoint)
        {
            speedInKmPerHour = speedMeterPerSeconds * Utils.MeterPerSecond2KilometerPerHour;
            // The boundary is inclusive: exactly 50 km/h is Hard, while 49.9 km/h is Soft.
            type = speedInKmPerHour >= HardCollisionSpeed ? CollisionType.Hard : CollisionType.Soft;
            LastContactedCollider = lastCollider;
            ContactPoint = contactPoint;
        }

        public enum CollisionType
        {
            Soft, Hard
        }
    }
}
