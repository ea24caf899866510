/*
 * Pairs a ground material with a display color and a list of colliders. Without a material, grip
 * is 1 and drag is 0.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

[System.Serializable]
public class VisualGround
{
	public PhysicMaterial physicMaterial;
	public Color color;
	public List<Collider> colliderList;
	public GroundMaterial groundMaterial;
	public bool debug = true;

	public VisualGround(GroundMaterial groundMaterial, Color color)
	{
		this.groundMaterial = groundMaterial;
		this.color = color;

		// Copied once here, so assigning groundMaterial later does not update physicMaterial.
		if (groundMaterial != null)
			this.physicMaterial = groundMaterial.physicMaterial;
	}

	public float GetGrip()
	{
		if (groundMaterial == null)
			return 1;

		return groundMaterial.grip;
	}

	public float GetDrag()
	{
		if (groundMaterial == null)
			return 0;

		return groundMaterial.drag;
	}

	public List<T> GetColliders<T>() where T : Collider {
		// OfType keeps only entries of type T. colliderList must be assigned before this is
		// called.
		IEnumerable<T> query = colliderList.OfType<T>();
		return query.ToList();
	}
		
	public List<Collider> GetBaseColliders<T>() where T : Collider {
		List<T> colliders = GetColliders<T>();
		return colliders.Cast<Collider>().ToList();
	}
}
