/*
 * Water level queries by a point, by three coordinates, or by horizontal x and z.
 */
using UnityEngine;

namespace LostPolygon.DynamicWaterSystem {
	public interface IDynamicWaterFieldState {
		float GetWaterLevel(Vector3 position);

		float GetWaterLevel(float x, float y, float z);
		float GetWaterLevel(float x, float z);
	}
}
