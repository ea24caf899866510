/*
 * Each frame turns the grill dryer on while its button is held and off otherwise.
 */
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class GrillsDryerInput: VehicleComponentInput<IGrillDryControl>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int GrillsDryInput = 513;
		
		public override void Update()
		{
			component.SetDryer(inputService.GetButton(GrillsDryInput));
		}
	}
}
