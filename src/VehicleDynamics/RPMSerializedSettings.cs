/*
 * Adds three integer color ranges, defaulting to 2, 3 and 4, to the shared gauge settings.
 */
namespace VehicleDynamics
{
	public class RPMSerializedSettings : VehicleSerializedSettings
	{
		[System.Serializable]
		public new class Settings : VehicleSerializedSettings.Settings
		{
			public int OriginGreenRange = 2;
			public int OriginOrangeRange = 3;
			public int OriginRedRange = 4;
		}
	}
}
