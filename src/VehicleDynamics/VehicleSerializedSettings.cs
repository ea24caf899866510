/*
 * Serializable gauge settings nested in a MonoBehaviour, covering needle speed, angles, value
 * scale, separators and text scale; the speed and RPM Settings classes derive from it.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class VehicleSerializedSettings : MonoBehaviour
	{

		[System.Serializable]
		public class Settings
		{
			public float NeedleVelocity = 5;
			public float MaxValueAngle = -20;
			public float ZeroValueAngle = 210;

			public int ValueMax = 200;
			public int ValueRange = 20;
			public int SeparatorsRange = 5;

			public float TextPercentage = 1;
		}

	}
}
