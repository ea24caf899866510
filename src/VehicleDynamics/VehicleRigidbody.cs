/*
 * Exposes the physics vehicle's rigidbody properties, its speed and its collision events. Speed is
 * read from slot 0 of the Vehicle channel with a scale of 1000 and converted to km/h on request.
 * SetVehiclePhysics must be called first: it caches the rigidbody and hooks the vehicle's impact
 * and raw-collision callbacks, which are turned into OnVehicleCollision and OnVehicleRawCollision.
 */
using VehiclePhysics;
using UnityEngine;
using System;

namespace VehicleDynamics
{
	public class VehicleRigidbody : IVehicleRigidbody, IComponent, IVehiclePhysicsReliant
	{
		private const int SpeedDataIndex = 0;

		private Rigidbody rb;
		private VehicleBase vehicle;

		public float Mass { get { return rb.mass; } }
		public Vector3 IntertiaTensor { get { return rb.inertiaTensor; } }
		public Quaternion InertiaTensorRotation { get { return rb.inertiaTensorRotation; } }
		
		public event Action<CollisionData> OnVehicleCollision;
        public event Action<Collider> OnVehicleRawCollision;
        public event Action<Collider> OnVehicleTrigger;

		public float SpeedInMeterPerSecond()
		{
			return Utils.ODBII2Float(this.GetData(Channel.Vehicle, SpeedDataIndex), 1000f);
		}

		public float SpeedInKilometersPerHour()
		{
			return this.SpeedInMeterPerSecond() * Utils.MeterPerSecond2KilometerPerHour;
		}

		public void AddRelativeForce(Vector3 forceVector)
		{
			vehicle.cachedRigidbody.AddRelativeForce(forceVector);
		}

		void ProcessImpact()
        {
            // The CollisionData is built only when there is a listener. Impact speed is the
            // magnitude of the local impact velocity, and the local impact position is moved into
            // world space to give the contact point.
            if(OnVehicleCollision != null)
            {
                var speedInMeterPerSeconds = vehicle.localImpactVelocity.magnitude;
                var lastCollider = vehicle.lastImpactedCollider;
                var contactPoint = vehicle.transform.TransformPoint(vehicle.localImpactPosition);

                var data = new CollisionData(speedInMeterPerSeconds, lastCollider, contactPoint);
                OnVehicleCollision(data);
            }
        }

        private void OnRawCollision()
        {
            if (OnVehicleRawCollision != null)
                OnVehicleRawCollision(vehicle.lastContactedCollider);
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			vehicle = vehiclebase;
			rb = vehicle.cachedRigidbody;
            vehicle.onImpact += ProcessImpact;
            vehicle.onRawCollision += this.OnRawCollision;
        }

        protected int GetData(int idChannel, int idValue)
        {
            return vehicle.data.Get(idChannel, idValue);
        }
    }
}
