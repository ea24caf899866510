/*
 * Each ready frame sets the ignition key state, On while the first key button is held and Off
 * otherwise.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	internal class PowerEngineOnComponentInput : VehicleComponentInput<IIgnitionController>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int key1Button = 30;

		[ActionIdProperty(typeof(RewiredActions))]
		public int key2Button = 31;

		public override void Update()
		{
			if (!IsReady())
				return;

			// The state is sent every frame, not only when it changes.
			var keyStatusInput = GetKeyStatus();
			component.SetKeyStatus(keyStatusInput);
		}

		IgnitionState GetKeyStatus()
		{
			var key1 = inputService.GetButton(key1Button);
			var key2 = inputService.GetButton(key2Button);

			if (key1)
				return IgnitionState.On;

			return IgnitionState.Off;
		}
	}
}
