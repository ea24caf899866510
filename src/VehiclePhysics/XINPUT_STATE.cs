namespace VehiclePhysics
{
	/// <summary>
	/// Mirrors XInput's state: a packet counter plus a gamepad snapshot.
	/// </summary>
	public struct XINPUT_STATE
	{
		public uint dwPacketNumber;
		public XINPUT_GAMEPAD xState;
	}
}
