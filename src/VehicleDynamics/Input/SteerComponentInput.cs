/*
 * Each ready frame copies the wheel axis to the normalized steer value, negated when ReverseSignal
 * is set.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class SteerComponentInput : VehicleComponentInput<ISteer>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int WheelAxis = 28;

		public bool ReverseSignal;
		
		public override void Update()
		{
			if (!isReady)
				return;

			float wheel = inputService.GetAxis(WheelAxis);
			component.NormalizedSteer = (ReverseSignal) ? -wheel : wheel;
		}
	}
}
