/*
 * Exposes raw solver field values sampled at horizontal coordinates x and z.
 */
using UnityEngine;

namespace LostPolygon.DynamicWaterSystem {
	public interface IDynamicWaterSolverFieldState {
		float GetFieldValue(float x, float z);
	}
}
