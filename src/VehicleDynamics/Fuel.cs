/*
 * Fuel properties read by BaseFuelTank: it divides fuel rate by the air-fuel ratio, converts grams
 * to liters with density, and scales CO2 by co2.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class Fuel : ScriptableObject
	{
		#region Inspector

		[SerializeField] private float density;
		[SerializeField] private float airFuelRatio;
		[SerializeField] private float co2;
		#endregion

		#region Readonly Properties
		public float Density => density;

		public float AirFuelRatio => airFuelRatio;

		public float Co2 => co2;

		#endregion
	}
}
