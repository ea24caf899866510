/*
 * Measures a vehicle from its solid colliders and turns fixed local points into world positions.
 * Construction picks the colliders by layer, builds a ColliderGroup from them and caches size,
 * bounds and front and back points. The front and back getters then transform those cached points
 * with the vehicle's current transform. Colliders added or moved later are not reflected in the
 * cached values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using VehiclePhysics;

namespace VehicleDynamics
{
	/*
	 * VehicleSize is a utility class to know the vehicle size and get points from specific vehicle points.
	 * For example, vehicle.GetBackPosition() gives the vehicle back position with global coordinates.
	 */
	public class VehicleSize : IVehicleSizeQuery {

		private ColliderGroup colliderGroup;

		public Vector3 LocalFrontPosition {get; private set;}
		public Vector3 LocalBackPosition {get; private set;}
		public Vector3 LocalCenter { get { return colliderGroup.LocalCenter; } }
		
		private VehiclePhysics.VehicleBase vehicle;
		private Vector3 size;
		public Vector3 Size{get{return size;}}
		public float Width {get{return size.x;}}
		public float Length {get{return size.z;}}
		public float Height {get{return size.y;}}
		public Bounds Bounds {get; private set;}
		
		/// <summary>
		/// An empty layer name selects every layer.
		/// </summary>
		public VehicleSize(VehiclePhysics.VehicleBase v) : this(v, string.Empty){}

		public VehicleSize(VehiclePhysics.VehicleBase v, string layerName)
		{
			vehicle = v;

			CreateColliderGroup(layerName);

			size = colliderGroup.GetSize();
			
			Bounds = new Bounds(colliderGroup.LocalCenter, size);

			LocalFrontPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 1f);
			LocalBackPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 0f);
		}

		/// <summary>
		/// Same steps as the string constructor, but takes the mask directly.
		/// </summary>
		public VehicleSize(VehiclePhysics.VehicleBase v, LayerMask layerMask)
		{
			vehicle = v;

			CreateColliderGroup(layerMask);

			size = colliderGroup.GetSize();
			Bounds = new Bounds(colliderGroup.LocalCenter, size);

			LocalFrontPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 1f);
			LocalBackPosition = colliderGroup.GetLocalPoint(0.5f, 0.5f, 0f);
		}

		private void CreateColliderGroup(string layerName)
		{
			var layerMask = string.IsNullOrEmpty(layerName) ? LayerMaskExtensions.Everything() : LayerMaskExtensions.NamesToMask(layerName);
			CreateColliderGroup(layerMask);
		}

		private void CreateColliderGroup(LayerMask layerMask)
		{
			colliderGroup = new ColliderGroup(vehicle.gameObject, GetColliders(layerMask));
		}

		private IList<Collider> GetColliders(LayerMask layerMask)
		{
			return vehicle.GetComponentsInChildren<Collider>()
				.Where(collider => !collider.isTrigger && layerMask.IsLayerInLayerMask(collider.gameObject.layer)
						&& !(collider is WheelCollider))
				.ToList();
		}

		public Vector3 GetFrontPosition(){
			// TransformPoint applies the vehicle's current position, rotation and scale to the
			// cached local point.
			return vehicle.transform.TransformPoint(LocalFrontPosition);
		}
		
		public Vector3 GetBackPosition(){
			return vehicle.transform.TransformPoint(LocalBackPosition);
		}

		public Vector3 GetCenter(){
			return colliderGroup.GetCenter();
		}

		public Vector3[] GetWorldCorners(){
			return colliderGroup.WorldCorners;
		}
		
	}
}
