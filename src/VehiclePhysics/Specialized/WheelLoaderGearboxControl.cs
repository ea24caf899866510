/*
 * Maps a three-position gear lever and a gear-range mode onto the vehicle's data channels during
 * input update. The lever writes 3, 2 or 4 to the input Gear slot. With the lever out of neutral,
 * the mode writes a pair of values to the raw OverrideGear and OverrideGearMode slots, both 0 in
 * AutomaticFull. Disabling writes 0 to both overrides.
 */
using System;
using UnityEngine;

namespace VehiclePhysics.Specialized
{
public class WheelLoaderGearboxControl : VehicleBehaviour
{
	public enum GearLever { Reverse = -1, Neutral = 0, Forward = 1 }

	public enum AutoGearMode { AutomaticFull, AutomaticHigh, Custom }

	public enum CustomGearMode { FirstGear, SecondGear, SecondThirdGears, SecondToFourthGears }

	[Header("Inputs")]
	public GearLever				gearLever = GearLever.Neutral;

	public AutoGearMode				autoGearMode = AutoGearMode.AutomaticFull;
	public CustomGearMode			customGearMode = CustomGearMode.SecondToFourthGears;


	// VehicleBehaviour

	public override int GetUpdateOrder ()
	{
		return 100;	// after engine and clutch inputs are applied
	}

	public override void OnDisableVehicle ()
	{
		int[] raw = vehicle.data.Get (Channel.Raw);
		raw[RawData.OverrideGear] = 0;
		raw[RawData.OverrideGearMode] = 0;
	}

	public override void UpdateVehicleInput ()
	{
		int[] input = vehicle.data.Get (Channel.Input);
		int[] raw = vehicle.data.Get (Channel.Raw);

		// Control has three predefined gears - reverse, neutral, and forward

		if (gearLever == GearLever.Neutral) {
			// Returning here writes nothing to the raw override slots.
			input[InputData.Gear] = 3;
			return;
		} else {
			input[InputData.Gear] = (gearLever == GearLever.Reverse) ? 2 : 4;
		}

		// Automatic modes use the vehicle's configured gearset

		if (autoGearMode == AutoGearMode.AutomaticFull) {
			raw[RawData.OverrideGear] = 0;
			raw[RawData.OverrideGearMode] = 0;
			return;
		}

		if (autoGearMode == AutoGearMode.AutomaticHigh) {
			raw[RawData.OverrideGear] = 2;
			raw[RawData.OverrideGearMode] = 0;
			return;
		}

		// Custom mode limits the gears that can be used

		if (customGearMode == CustomGearMode.FirstGear) {
			raw[RawData.OverrideGear] = 1;
			raw[RawData.OverrideGearMode] = 1;
			return;
		}

		if (customGearMode == CustomGearMode.SecondGear) {
			raw[RawData.OverrideGear] = 2;
			raw[RawData.OverrideGearMode] = 2;
			return;
		}

		if (customGearMode == CustomGearMode.SecondThirdGears) {
			raw[RawData.OverrideGear] = 2;
			raw[RawData.OverrideGearMode] = 3;
			return;
		}

		if (customGearMode == CustomGearMode.SecondToFourthGears) {
			raw[RawData.OverrideGear] = 2;
			raw[RawData.OverrideGearMode] = 4;
			return;
		}
	}
}
}
