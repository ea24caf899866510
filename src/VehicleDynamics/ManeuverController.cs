/*
 * Pushes the vehicle's rigidbody along its local forward axis with a force that shrinks linearly
 * as speed rises, signed and scaled by an input from -1 to 1. FixedUpdate reads the kickstand and
 * rigidbody owner that SetVehicle stores, so SetVehicle has to run first. A mounted kickstand
 * zeroes both reported forces and applies nothing.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class ManeuverController : MonoBehaviour, IVehicleReliant, IManeuver
    {
        [SerializeField]
        private float slope = -5;

        [SerializeField]
        private float maxForce = 10;

        [SerializeField]
        private float maxSpeed = 1.388889f; //5km/h

        [Range(-1.0f, 1.0f)]
        public float input;
        private VehicleBase vehicle;
        private IKickstand kickstand;

        public float Input
        {
            get
            {
                return input;
            }
        }

        public float RawForce { get; private set; }
        public Vector3 ResultForce { get; private set; }

        public void FixedUpdate()
        {
            if (kickstand.IsMounted)
            {
                RawForce = 0;
                ResultForce = Vector3.zero;
                return;
            }

            float currentSpeed = Mathf.Abs(vehicle.speed);
            RawForce = GetForce(currentSpeed);
            ResultForce = RawForce * input * Vector3.forward;
            vehicle.cachedRigidbody.AddRelativeForce(ResultForce);
        }

        /// <summary>
        /// The force is slope times (speed minus maxSpeed), clamped to 0..maxForce. With the
        /// defaults, speed 0 gives about 6.94, speed 0.5 gives about 4.44, and any speed at or
        /// above maxSpeed gives 0.
        /// </summary>
        public float GetForce(float speed)
        {
            float b = slope;
            float a = -slope * maxSpeed;
            return Mathf.Clamp(b * speed + a, 0, maxForce);
        }

        public void SetInput(float input)
        {
            this.input = input;
        }

        #region IVehicleReliant

        public void SetVehicle(Vehicle v)
        {
            vehicle = v.VehicleBase;
            kickstand = v.GetInteriorComponent<IKickstand>();
        }

        #endregion IVehicleReliant
    }
}
