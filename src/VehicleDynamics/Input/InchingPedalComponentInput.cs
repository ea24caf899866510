/*
 * Copies the inching pedal axis into the vehicle's inching pedal each frame, once base setup has
 * marked the input ready.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class InchingPedalComponentInput : VehicleComponentInput<IInchingPedal>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int InchingPedalInput = 439;

		public override void Init(IVehicle v, IInputService input)
		{
			base.Init(v, input);
		}
		
		public override void Update()
		{
			if (!isReady)
				return;
			component.InchingPedalValue = inputService.GetAxis(InchingPedalInput);
		}
	}
}
