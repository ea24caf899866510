/*
 * Maps gearbox buttons onto an automatic gearbox's selector. Init chooses the starting mode from
 * buttons already held at setup and defaults to N, so a selector switch left engaged is honoured.
 * Update reacts only to presses made this frame: up and down step the mode by one, and the F, R
 * and N buttons select D, R or N directly.
 */
using System;
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class GearComponentInput : VehicleComponentInput<IGearboxExtended>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int gearShiftUp = 94;

		[ActionIdProperty(typeof(RewiredActions))]
		public int gearShiftDown = 95;

		[ActionIdProperty(typeof(RewiredActions))]
		public int gearAutoF = 440;

		[ActionIdProperty(typeof(RewiredActions))]
		public int gearAutoR = 441;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int gearAutoN = 54;
		
		public override void Init(IVehicle v, IInputService inputService)
		{
			base.Init(v, inputService);
			var inputAutoMode = GearboxAutomaticGear.N;
			if (inputService.GetButton(gearAutoF))
				inputAutoMode = GearboxAutomaticGear.D;
			// This is checked after forward, so when both are held at setup the gearbox starts in
			// R.
			if (inputService.GetButton(gearAutoR))
				inputAutoMode = GearboxAutomaticGear.R;
			
			component.SetAutomaticMode(inputAutoMode);
		}

		public override void Update()
		{
			if (!IsReady())
				return;

			if (inputService.GetButtonDown(gearShiftUp))
				component.ShiftAutomaticMode(+1);
			if (inputService.GetButtonDown(gearShiftDown))
				component.ShiftAutomaticMode(-1);
			if (inputService.GetButtonDown(gearAutoF))
				component.SetAutomaticMode(GearboxAutomaticGear.D);
			if (inputService.GetButtonDown(gearAutoR))
				component.SetAutomaticMode(GearboxAutomaticGear.R);
			if (inputService.GetButtonDown(gearAutoN))
				component.SetAutomaticMode(GearboxAutomaticGear.N);
		}
	}
}
