/*
 * Serializable engine temperature thresholds, defaulting to 20 minimum, 85 maximum, 60 fine and
 * 150 breakdown.
 */
namespace VehicleDynamics
{
	public class EngineTempSerializedSettings : VehicleSerializedSettings
	{
		[System.Serializable]
		public new class Settings
		{
			public int minTemp = 20;
			public int maxTemp = 85;
			public int fineTemp = 60;
			public int breakdownTemp = 150;
		}
	}
}
