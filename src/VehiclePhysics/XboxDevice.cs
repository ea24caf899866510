namespace VehiclePhysics
{
	/// <summary>
	/// Names four controller slots with zero-based indices 0 to 3.
	/// </summary>
	public enum XboxDevice
	{
		XboxController1 = 0,
		XboxController2 = 1,
		XboxController3 = 2,
		XboxController4 = 3
	}
}
