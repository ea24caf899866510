/*
 * Serializable holder for a dashboard's horizontal and vertical position offsets.
 */
namespace VehicleDynamics
{
	public class DashboardSettings
	{
		[System.Serializable]
		public class Settings
		{
			public float OffsetPosX;
			public float OffsetPosY;
		}
	}
}
