/*
 * Keeps a cruise or retarder speed mode, chosen by a switch and by accel/decel presses, and
 * mirrors it onto a diesel-electric physics controller. SetSwitch and SetMode change the active
 * mode, SetAccel and ResDecel move the target by 1 per press, and ModifySpeed writes the target to
 * the controller. Update drops the mode when brakes or controller data call for it.
 * SetVehiclePhysics and SetVehicle must run before any other call.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
	public class AutoSpeedMode : IAutoSpeedMode, IVehiclePhysicsReliant, IVehicleReliant
	{
		private VPDieselElectricController VPvehicle;

		private IRigidFrameHaulerBrakes brakes;

		/// <summary>
		/// Last position given to SetSwitch; ModifySpeed uses it, not the active mode, to choose
		/// the controller speed field, and the brake check falls back to it.
		/// </summary>
		private PreselectionAutoSpeedMode AutoSpeedModeSwitch { get; set; }

		public PreselectionAutoSpeedMode ActiveAutoSpeedMode { get; private set; }

		public bool IsSpeedSetActive { get; private set; }

		public float TargetSpeed { get; private set; }

		public bool DumpIsFloating { get; set; }

		public void SetSwitch(PreselectionAutoSpeedMode switchMode)
		{
			// A repeated position skips SetMode, so any mode set since by presses or brake checks
			// stays.
			if (switchMode != AutoSpeedModeSwitch)
			{
				SetMode(switchMode);
				AutoSpeedModeSwitch = switchMode;
			}
		}

		public void SetMode(PreselectionAutoSpeedMode newMode)
		{
			// A repeat of the active mode returns before anything changes; every mode but Off sets
			// IsSpeedSetActive, and the preselected ones leave the controller Off.
			if (newMode == ActiveAutoSpeedMode)
			{
				return;
			}
			IsSpeedSetActive = true;
			switch (newMode)
			{
			case PreselectionAutoSpeedMode.Off:
				ActiveAutoSpeedMode = newMode;
				IsSpeedSetActive = false;
				VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Off;
				break;
			case PreselectionAutoSpeedMode.CruisePreselected:
				ActiveAutoSpeedMode = PreselectionAutoSpeedMode.CruisePreselected;
				VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Off;
				break;
			case PreselectionAutoSpeedMode.RetarderPreSelected:
				ActiveAutoSpeedMode = PreselectionAutoSpeedMode.RetarderPreSelected;
				VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Off;
				break;
			case PreselectionAutoSpeedMode.Cruise:
				ActiveAutoSpeedMode = newMode;
				VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Cruise;
				break;
			case PreselectionAutoSpeedMode.Retarder:
				ActiveAutoSpeedMode = newMode;
				VPvehicle.autoSpeedMode = VPDieselElectricController.AutoSpeedMode.Retarder;
				break;
			}
		}

		public void SetAccel()
		{
			switch (ActiveAutoSpeedMode)
			{
			case PreselectionAutoSpeedMode.CruisePreselected:
				// Engages only above 0.2 speed with the stored target; slower, each press only
				// raises the target, e.g. 10 to 11.
				if (VPvehicle.speed > 0.2f)
				{
					SetMode(PreselectionAutoSpeedMode.Cruise);
					ModifySpeed(TargetSpeed);
				}
				else
				{
					TargetSpeed += 1f;
				}
				break;
			case PreselectionAutoSpeedMode.RetarderPreSelected:
				if (VPvehicle.speed > 0.2f)
				{
					SetMode(PreselectionAutoSpeedMode.Retarder);
					ModifySpeed(TargetSpeed);
				}
				else
				{
					TargetSpeed += 1f;
				}
				break;
			case PreselectionAutoSpeedMode.Cruise:
			{
					float newTargetSpeed = (TargetSpeed = TargetSpeed + 1f);
					ModifySpeed(newTargetSpeed);
					break;
				}
			case PreselectionAutoSpeedMode.Retarder:
			{
					float newTargetSpeed = (TargetSpeed = TargetSpeed + 1f);
					ModifySpeed(newTargetSpeed);
					break;
				}
			}
			TargetSpeed = Mathf.Clamp(TargetSpeed, 0f, float.PositiveInfinity);
		}

		public void ResDecel()
		{
			switch (ActiveAutoSpeedMode)
			{
			case PreselectionAutoSpeedMode.CruisePreselected:
				if (VPvehicle.speed > 0.2f)
				{
					SetMode(PreselectionAutoSpeedMode.Cruise);
					ModifySpeed(TargetSpeed);
				}
				else
				{
					TargetSpeed--;
				}
				break;
			case PreselectionAutoSpeedMode.RetarderPreSelected:
				if (VPvehicle.speed > 0.2f)
				{
					SetMode(PreselectionAutoSpeedMode.Retarder);
					ModifySpeed(TargetSpeed);
				}
				else
				{
					TargetSpeed--;
				}
				break;
			case PreselectionAutoSpeedMode.Cruise:
				ModifySpeed(TargetSpeed - 1f);
				break;
			case PreselectionAutoSpeedMode.Retarder:
				ModifySpeed(TargetSpeed - 1f);
				break;
			}
			// ResDecel at standstill with target 0 gives -1, which this clamp brings back to 0.
			TargetSpeed = Mathf.Clamp(TargetSpeed, 0f, float.PositiveInfinity);
		}

		/// <summary>
		/// With the switch Off, only TargetSpeed changes.
		/// </summary>
		private void ModifySpeed(float value)
		{
			TargetSpeed = Mathf.Clamp(value, 0f, float.PositiveInfinity);
			switch (AutoSpeedModeSwitch)
			{
			case PreselectionAutoSpeedMode.Cruise:
				VPvehicle.cruiseControlSpeedKph = Mathf.Clamp(value, 0f, float.PositiveInfinity);
				break;
			case PreselectionAutoSpeedMode.Retarder:
				VPvehicle.autoRetarderSpeedKph = Mathf.Clamp(value, 0f, float.PositiveInfinity);
				break;
			case PreselectionAutoSpeedMode.CruisePreselected:
				VPvehicle.cruiseControlSpeedKph = Mathf.Clamp(value, 0f, float.PositiveInfinity);
				break;
			case PreselectionAutoSpeedMode.RetarderPreSelected:
				VPvehicle.autoRetarderSpeedKph = Mathf.Clamp(value, 0f, float.PositiveInfinity);
				break;
			}
		}

		private void CheckAutoSpeedDisabling()
		{
			// A -1 reading here restores the default target of 10, whatever the mode.
			if (VPvehicle.data.Get(0, 9) == -1)
			{
				ResetSettledSpeeds();
			}
			switch (ActiveAutoSpeedMode)
			{
			case PreselectionAutoSpeedMode.Cruise:
				// Either pedal at 0.1 or more falls back to the switch's mode, such as
				// CruisePreselected; if the switch holds the active mode, SetMode changes nothing.
				if (brakes.ServiceBrake >= 0.1f || brakes.RetarderPedal >= 0.1f)
				{
					SetMode(AutoSpeedModeSwitch);
				}
				break;
			case PreselectionAutoSpeedMode.Retarder:
				// A raw reading of 1000 or more gives 0.1 here.
				if (VPvehicle.data.Get(0, 1) / 10000f >= 0.1f)
				{
					SetMode(AutoSpeedModeSwitch);
				}
				break;
			}
		}

		private void CheckInnerAutoSpeedDisable()
		{
			// Blocked brakes or a non-zero reading at channel 1, id 3 keep the mode on.
			if ((brakes.ParkingBrake || brakes.LoadDumpBrake) && !brakes.BlockedBrakes && VPvehicle.data.Get(1, 3) == 0)
			{
				SetMode(PreselectionAutoSpeedMode.Off);
			}
		}

		private void ResetSettledSpeeds()
		{
			TargetSpeed = 10f;
			ModifySpeed(TargetSpeed);
		}

		public void Update()
		{
			// The fallback check runs first, so a state that trips both ends Off.
			CheckAutoSpeedDisabling();
			CheckInnerAutoSpeedDisable();
		}

		public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
		{
			// The cast through object throws for other controller types instead of leaving the
			// field null.
			VPvehicle = (VPDieselElectricController)(object)vehiclebase;
		}

		public void SetVehicle(Vehicle vehicle)
		{
			brakes = vehicle.GetInteriorComponent<IRigidFrameHaulerBrakes>();
		}
	}
}
