/*
 * Gives the live position, orientation and local-to-world conversion of the physics vehicle's
 * Transform. SetVehiclePhysics caches that Transform and must be called before any other member.
 */
using VehiclePhysics;
using UnityEngine;

namespace VehicleDynamics
{
	public class VehicleTransform : IVehicleTransform, IComponent, IVehiclePhysicsReliant
	{
		private Transform vehicle;

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			vehicle = vehiclebase.transform;
		}

        public Vector3 Position { get { return vehicle.position; } }
        public Vector3 Forward { get { return vehicle.forward; } }
        public Vector3 Up { get { return vehicle.up; } }
        public Transform Transform { get { return vehicle; } }

        /// <summary>
        /// TransformPoint applies the vehicle's scale, rotation and position.
        /// </summary>
        public Vector3 LocalToWorld(Vector3 local)
        {
            return vehicle.TransformPoint(local);
        }

        public Quaternion Rotation
        {
            get { return vehicle.rotation; }
        }
    }
}
