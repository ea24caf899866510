/*
 * Turns the steering-wheel axis into a wheel angle for a lateral forklift. In standard mode the
 * axis maps straight onto the 0 to -180 degree range. In 180 and 360 modes the axis is treated as
 * a position around a circle and converted to a direction vector, and the signed angle from the
 * previous direction, scaled by wheelMultiplier, is added to the current angle; 180 mode keeps the
 * result within -180 to 0.
 */
using Rewired;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class LFSteerComponentInput : VehicleComponentInput<ILFSteer>
	{
		private LateralForkliftWheelMode _forkLiftMode;
		
		[Header("Torsavex input")]
		[ActionIdProperty(typeof(RewiredActions))]
		public int WheelAxis = 28;
		
		[Header("Editor input (joystick)")]
		[ActionIdProperty(typeof(RewiredActions))]
		public int WheelAxis_H = 443;

		[ActionIdProperty(typeof(RewiredActions))]
		public int WheelAxis_V = 444;

		[Header("Other settings")]
		[ActionIdProperty(typeof(RewiredActions))]
		public int WheelMode = 451;

		private Vector2 _currentInput = new Vector2(0, 0);
		private Vector2 _lastInput = new Vector2(-1, 0);
		
		private bool _mode360;
		private bool _prevMode360;

		[Range(-1, 1)]
		public float manualWheel;
		public float wheelMultiplier = 0.1f;

		/// <summary>
		/// The configured mode is read from the configuration; if the key is missing, wheelLF stays
		/// 0. The last joystick direction is reset to -X so the first turn is measured from angle
		/// 180, the direction of the centred wheel.
		/// </summary>
		[Inject]
		void Construct(IConfiguration configuration)
		{
			configuration.TryGetValue("Product_Forklift_WheelMode", out int wheelLF);
			_forkLiftMode =(LateralForkliftWheelMode)wheelLF;
			_lastInput = new Vector2(-1, 0);
		}

		public override void Init(IVehicle v, IInputService inputService)
		{
			base.Init(v, inputService);
			// For any non-standard configured mode, holding the WheelMode button at setup selects
			// 180 mode, and otherwise 360 mode is used; the choice stays fixed after Init.
			if (_forkLiftMode != LateralForkliftWheelMode.Mode_Standard)
			{
				_mode360 = !inputService.GetButton(WheelMode);
				_forkLiftMode = _mode360 ? LateralForkliftWheelMode.Mode_360 : LateralForkliftWheelMode.Mode_180;
			}

			component.WheelMode = _forkLiftMode;
		}
		
		public override void Update()
		{
			if (!isReady)
				return;

			if (_forkLiftMode == LateralForkliftWheelMode.Mode_Standard)
			{
				Update_WheelMode();
				return;
			}

			Update_180_360_Mode();
		}

		private void Update_WheelMode()
		{
			float wheel = -inputService.GetAxis(WheelAxis);
			component.WheelAngle = MathUtils.Scale(wheel, -1, 1, 0, -180);
		}

		private void Update_180_360_Mode()
		{
			// The angle accumulates on the component between frames, so 180 mode first clamps any
			// out-of-range value back into -180..0.
			float wheel = component.WheelAngle;

			if (!_mode360)
			{
				float min = -180;
				float max = 0;
				wheel = Mathf.Clamp(wheel, min, max);
				component.WheelAngle = wheel;
			}

			_prevMode360 = _mode360;

			component.DeltaAngle = 0;

			float torsavexWheel = -inputService.GetAxis(WheelAxis);
			
			float delta = CalculateTorsavexDeltaIncrement(torsavexWheel);
			delta *= wheelMultiplier;
			
			if (_mode360)
			{
				component.DeltaAngle = delta;
				wheel += delta;
			}
			else
			{
				// A step that would leave -180..0 is dropped entirely rather than clamped, so the
				// angle can stop short of the limit.
				if (wheel + delta <= 0 && wheel + delta >= -180)
				{
					component.DeltaAngle = delta;
					wheel += delta;
				}
			}
			component.WheelAngle = wheel;
		}

		private float CalculateDeltaIncrement(float joystickH, float joystickV)
		{
			if (joystickH == 0 && joystickV == 0)
			{
				return 0;
			}

			_currentInput.x = joystickH;
			_currentInput.y = joystickV;
			// The angle is measured from the current to the previous direction, so movement of the
			// input clockwise gives a positive increment. For example, previous (-1,0) and current
			// (0,-1) give -90. Zero input returns 0 without updating _lastInput.
			float increment = Vector2.SignedAngle(_currentInput, _lastInput);
			
			_lastInput = _currentInput;
			return increment;
		}

		private float CalculateTorsavexDeltaIncrement(float wheel)
		{
			float convertedAngle = MathUtils.Scale(wheel, -1, 1, 0, 360);
			float convertedAngleInRadians = convertedAngle * Mathf.Deg2Rad;

			float joystickV = Mathf.Sin(convertedAngleInRadians);
			float joystickH = Mathf.Cos(convertedAngleInRadians);

			return(CalculateDeltaIncrement(joystickH, joystickV));
		}
	}
}
