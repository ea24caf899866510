/*
 * Feeds the hydraulic RPM control from cab inputs every frame: a mode from the mode buttons, then
 * the hand accelerator axis, then the idling button. The feedback update runs last, after all of
 * the frame's inputs are set.
 */
using Rewired;
using TellaDor.Services;
using VehicleDynamics;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class HydraulicRpmModeInput : VehicleComponentInput<IHydraulicRPMControl>
	{
		private bool prevValue;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int EcoModeInput = 510;

		[ActionIdProperty(typeof(RewiredActions))]
		public int PowerModeInput = 511;

		[ActionIdProperty(typeof(RewiredActions))]
		public int MaxPowerModeInput = 512;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int handAcceleratorInput = 492;

		[ActionIdProperty(typeof(RewiredActions))]
		public int IdlingModeInput = 500;

		
		public override void Update()
		{
			component.SetMode(ChangePosition());
			float handAccelerator = inputService.GetAxis(handAcceleratorInput);
			component.SetAccelerator(handAccelerator);
			bool idling = inputService.GetButton(IdlingModeInput);
			component.UpdateIdlingMode(idling);
			
			component.UpdateHydraulicsRpmFeedback();
		}

		/// <summary>
		/// Eco wins over max power when both are held, and with neither held the mode falls back to
		/// POWER.
		/// </summary>
		private HydraulicRPMControl.Mode ChangePosition()
		{
			bool putEco = inputService.GetButton(EcoModeInput);
			bool putPower = inputService.GetButton(PowerModeInput);
			bool putMaxPower = inputService.GetButton(MaxPowerModeInput);

			if (putEco)
			{
				return HydraulicRPMControl.Mode.ECO;
			}

			if (putMaxPower)
			{
				return HydraulicRPMControl.Mode.HIGH_POWER;
			}
			
			return HydraulicRPMControl.Mode.POWER;
		}
	}
}
