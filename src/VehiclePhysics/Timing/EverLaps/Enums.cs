/*
 * Enumerations for EverLaps timing: line roles and message kinds.
 */
namespace VehiclePhysics.Timing.EverLaps
{
	public enum Role
	{
		SF,
		Sector,
		PitIn,
		PitOut,
		Trap
	};

	public enum MsgType
	{
		Connect,
		Passing,
		Disconnect,
		DecoderTimeRequest,
		DecoderTime,
		InvalidateLap
	};
}
