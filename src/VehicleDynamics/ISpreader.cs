/*
 * Returns the spreader's Transform and has no other members.
 */
using UnityEngine;

namespace VehicleDynamics {
	public interface ISpreader
	{
		Transform GetSpreader();
	}
}
