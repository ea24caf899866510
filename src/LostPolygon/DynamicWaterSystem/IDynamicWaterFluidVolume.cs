/*
 * Adds to the water level queries a volume's transform, size, density, box collider and a call to
 * create a splash at a center with radius and force.
 */
using UnityEngine;

namespace LostPolygon.DynamicWaterSystem {
	public interface IDynamicWaterFluidVolume : IDynamicWaterFieldState {
		Transform transform { get; }
		Vector2 Size { get; }
		float Density { get; }
		BoxCollider Collider { get; }

		void CreateSplash(Vector3 center, float radius, float force);
	}
}
