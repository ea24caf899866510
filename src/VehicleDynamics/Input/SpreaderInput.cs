/*
 * Holds the lift and tilt action ids configured for the vehicle's spreader, and inherits component
 * lookup and readiness from the generic base.
 */
using Rewired;
using TellaDor.Services;


namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class SpreaderInput : VehicleComponentInput<ISpreader>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int liftId = 305;

		[ActionIdProperty(typeof(RewiredActions))]
		public int tiltId = 306;

		public override void Update()
		{
		}
	}
}
