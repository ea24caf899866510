/*
 * Drives a gearbox from a configurable list of stick positions and, optionally, a
 * parking-handbrake button. On each ready frame the first listed position whose action IsButton
 * reports sets the automatic mode, and later entries are skipped. When hasHandbrakeParking is set,
 * holding the handbrake button sends 1 every frame, and releasing it sends 3 once, tracked through
 * _handbrakeParkingState.
 */
using TellaDor.Services;
using System.Collections.Generic;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class GenericGearComponentInput : VehicleComponentInput<IGearbox>
	{
		public InputToDefaultValue HandbrakeStick = new InputToDefaultValue("HandbrakeParking", 468);

		public List<InputToValue> automaticStick;
		public bool hasHandbrakeParking;
		private HandbrakeParkingState _handbrakeParkingState;

		private enum HandbrakeParkingState
		{
			NONE,
			PARKING,
			NEUTRAL = 3
		}
		
		public override void Update()
		{
			if (!IsReady())
				return;

			SetAutomaticGear();
		}

		private void SetAutomaticGear()
		{
			foreach (var inputToValuePair in automaticStick)
			{
				if (IsButton(inputToValuePair.actionId))
				{
					component.SetAutomaticMode(inputToValuePair.value);
					break;
				}
			}

			if(hasHandbrakeParking)
				SetHandBrakeParking();
		}

		private void SetHandBrakeParking()
		{
			if (IsButton(HandbrakeStick.actionId))
			{
				component.SetHandBrakeParking(1);
				_handbrakeParkingState = HandbrakeParkingState.PARKING;
			}
			else if( _handbrakeParkingState == HandbrakeParkingState.PARKING)
			{
				component.SetHandBrakeParking(3);
				_handbrakeParkingState = HandbrakeParkingState.NEUTRAL;
			}
		}
	}
}
