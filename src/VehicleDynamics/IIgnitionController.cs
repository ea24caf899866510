/*
 * Defines ignition states and a controller that keeps the key position separate from the resulting
 * status. It supports blocking and raises an event on status changes; the blocker variant takes an
 * object that identifies who blocks.
 */
namespace VehicleDynamics
{
	/// <summary>
	/// Off is explicitly -1, so Drive, Ignite and On follow as 0, 1 and 2.
	/// </summary>
	public enum IgnitionState
	{
		Off = -1,
		Drive,
		Ignite,
		On
	}
	
	public delegate void KeyStatusChange(IgnitionState newStatus);

	public interface IIgnitionController
	{
		event System.Action<IgnitionState> OnStatusChanged;
		IgnitionState Status { get; }
		IgnitionState KeyStatus { get; }
		void SetKeyStatus(IgnitionState newStatus);
		bool IsBlocked { get; }
		void SetBlocked(bool isBlocked);
	}

	public interface IIgnitionControllerWithBlocker : IIgnitionController
	{
		void SetBlocked(object blocker, bool isBlocked);
	}
}
