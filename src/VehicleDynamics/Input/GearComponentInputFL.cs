/*
 * Applies the same gearbox selector mapping as the plain gear input: the starting mode comes from
 * held buttons, with N by default and R winning over D, and fresh presses step or select the
 * automatic mode. Init also fetches the vehicle's ILFSteer component, and each ready Update first
 * recomputes steerZone from its wheel angle before it handles the gear buttons.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class GearComponentInputFL : VehicleComponentInput<IGearboxExtended>
	{
		private ILFSteer steering;
		int steerZone = 0;
		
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
			steering = v.GetInteriorComponent<ILFSteer>();
			var inputAutoMode = GearboxAutomaticGear.N;
			if (inputService.GetButton(gearAutoF))
				inputAutoMode = GearboxAutomaticGear.D;
			if (inputService.GetButton(gearAutoR))
				inputAutoMode = GearboxAutomaticGear.R;
			
			component.SetAutomaticMode(inputAutoMode);
		}

		public override void Update()
		{
			if (!IsReady())
				return;
			steerZone = getZone(steering.WheelAngle);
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

		/// <summary>
		/// Returns 0 or 1 from where the angle falls within its turn, mirrored for negative angles.
		/// For example, 200 gives 200/360 = 0.556, whose fractional part is above 0.5, so 1; 90
		/// gives 0.25, so 0; -90 gives 0.25 on the negative branch, so 1.
		/// </summary>
		private int getZone(float _angle)
		{
			int g = 0;
			if (_angle >= 0)
			{
				float r1 = _angle / 360;
				if (r1 - System.Math.Truncate(r1) > 0.5)
				{
					g = 1;
				}
				else
				{
					g = 0;
				}
			}
			else
			{
				float r1 = _angle / -360;
				if (r1 - System.Math.Truncate(r1) > 0.5)
				{
					g = 0;
				}
				else
				{
					g = 1;
				}
			}
			return g;
		}
	}
}
