/*
 * HUD vehicle categories; DEFAULT is zero, followed by off-road and military.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public enum VehicleType
	{
		DEFAULT,
		OFF_ROAD,
		MILITARY
	}
}
