/*
 * Bundles a ground contact's physic material, collider and world hit point.
 */
using UnityEngine;

namespace VehiclePhysics
{
	public struct GroundMaterialHit
	{
		public PhysicMaterial physicMaterial;
		public Collider collider;
		public Vector3 hitPoint;
	}
}
