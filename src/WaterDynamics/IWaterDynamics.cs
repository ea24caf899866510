using UnityEngine;

namespace WaterDynamics
{
	/// <summary>
	/// The splash objects of a vehicle crossing water: the visuals of the left and right front
	/// wheels and the collider of the body.
	/// </summary>
	public interface IWaterDynamics
	{
		GameObject GetVisualLeft { get; }
		GameObject GetVisualRight { get; }
		GameObject GetSplashCollider { get; }
	}
}
