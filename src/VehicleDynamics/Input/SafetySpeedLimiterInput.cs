/*
 * Keeps the speed limiter enabled each frame except while the disable button is held.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class SafetySpeedLimiterInput : VehicleComponentInput<ISafetySpeedLimiter>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int disableSpeedLimiterId = 517;
		
		public override void Update()
		{
			component.IsSpeedControlEnabled = !inputService.GetButton(disableSpeedLimiterId);
		}
	}
}
