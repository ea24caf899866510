/*
 * Speed gauge settings that add nothing to the shared gauge Settings class.
 */
namespace VehicleDynamics
{
	public class SpeedSerializedSettings : VehicleSerializedSettings
	{
		[System.Serializable]
		public new class Settings : VehicleSerializedSettings.Settings
		{

		}
	}
}
