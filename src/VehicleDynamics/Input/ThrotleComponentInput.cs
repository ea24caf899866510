/*
 * Each ready frame copies the throttle axis unchanged into the throttle component's normalized
 * value.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class ThrotleComponentInput : VehicleComponentInput<IThrotle>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int ThrotleAxis = 26;
		
		public override void Update()
		{
			if (!IsReady())
				return;

			float throtle = inputService.GetAxis(ThrotleAxis);
			component.NormalizedThrotle = throtle;
		}
	}
}
