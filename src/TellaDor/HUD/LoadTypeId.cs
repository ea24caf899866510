/*
 * Cargo load kinds used by the HUD; LIVING_SOLID is zero.
 */
using UnityEngine;


namespace TellaDor.HUD
{
	public enum LoadTypeId
	{
		LIVING_SOLID,
		PASSENGERS,
		DIVISIBLE_SOLID,
		INDIVISIBLE_SOLID,
		DANGEROUS_LIQUID,
		LIQUID,
		GRAIN
	}
}
