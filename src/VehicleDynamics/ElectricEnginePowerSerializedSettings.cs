/*
 * Serializable minimum and maximum engine power, both held as integers.
 */
namespace VehicleDynamics
{
	public class ElectricEnginePowerSerializedSettings : VehicleSerializedSettings
	{
		[System.Serializable]
		public new class Settings 
		{
			public int minPower;
			public int maxPower;
		}
	}
}
