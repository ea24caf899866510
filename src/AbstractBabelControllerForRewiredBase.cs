/*
 * Copies Babel hardware readings into a Rewired custom controller by name. Initialize starts the
 * Babel link after the base setup, and Dispose closes it after the base teardown, so the link
 * lives between those two calls. GetInputsFromHardware maps a fixed set of buttons and the
 * Throttle and Clutch axes, and derives three chord buttons from D-pad combinations. The protected
 * helpers for gears, wheel, camera and axes are not called in this class; subclasses combine them
 * in their own overrides, all writing through the shared rewiredController.
 */
using System;
using UnityEngine;
using Rewired;


public class AbstractBabelControllerForRewiredBase : CustomControllerForRewired
{

	public override void Initialize()
	{
		base.Initialize();
		// InitializeBabel's success flag is ignored here, so a failed start shows only in its log
		// line and in BabelInput.initStatusCode.
		BabelInput.InitializeBabel();
	}

	public override void Dispose ()
	{
		base.Dispose();
		BabelInput.CloseBabel();
	}

	public override void GetInputsFromHardware()
	{
		// Each button reads as pressed when its Babel value exceeds 0.5, the threshold inside
		// BabelInput.GetButtonValue.
		rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
		rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));
		rewiredController.SetButtonValue("Warning", BabelInput.GetButtonValue(BabelSignal.Warning));
		rewiredController.SetButtonValue("DPadDown", BabelInput.GetButtonValue(BabelSignal.DPadDown));
		rewiredController.SetButtonValue("DPadUp", BabelInput.GetButtonValue(BabelSignal.DPadUp));
		rewiredController.SetButtonValue("DPadRight", BabelInput.GetButtonValue(BabelSignal.DPadRight));
		rewiredController.SetButtonValue("DPadLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft));
		rewiredController.SetButtonValue("DPadCenter", BabelInput.GetButtonValue(BabelSignal.DPadCenter));
		rewiredController.SetButtonValue("Claxon", BabelInput.GetButtonValue(BabelSignal.Claxon));
		rewiredController.SetButtonValue("PositionLights", BabelInput.GetButtonValue(BabelSignal.PositionLights));
		rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.BeamLights));
		rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.FullBeamLights));
		rewiredController.SetButtonValue("LightsBurst", BabelInput.GetButtonValue(BabelSignal.LightsBurst));
		rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
		rewiredController.SetAxisValue("Clutch", BabelInput.GetAxisValue(BabelSignal.Clutch));
		// These are chords: Escape needs DPadUp and DPadDown held together, and the head-out
		// buttons pair a side with DPadDown, while the single D-pad buttons written above stay
		// pressed as well.
		rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
		rewiredController.SetButtonValue("HeadOutLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
		rewiredController.SetButtonValue("HeadOutRight", BabelInput.GetButtonValue(BabelSignal.DPadRight) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
	}

	public override string GetControllerName()
	{
		return "Babel";
	}

	protected void SetButton(string rewiredName, BabelSignal signal)
	{
		rewiredController.SetButtonValue(rewiredName, BabelInput.GetButtonValue(signal));
	}

	/// <summary>
	/// These gear signals are inverted, so a Rewired button is pressed when its Babel signal reads
	/// 0.5 or less. With GearEnable and GearUp at 0 and 0, AutomaticModeUp is true; with 0 and 1 it
	/// is false.
	/// </summary>
	protected virtual void SetAutomaticMode()
	{
		this.rewiredController.SetButtonValue("AutomaticModeUp", !BabelInput.GetButtonValue(BabelSignal.GearEnable) && !BabelInput.GetButtonValue(BabelSignal.GearUp));
		this.rewiredController.SetButtonValue("AutomaticModeDown", !BabelInput.GetButtonValue(BabelSignal.GearEnable) && !BabelInput.GetButtonValue(BabelSignal.GearDown));
		this.rewiredController.SetButtonValue("SecuencialGearUp", !BabelInput.GetButtonValue(BabelSignal.GearSW_Hi));
		this.rewiredController.SetButtonValue("SecuencialGearDown", !BabelInput.GetButtonValue(BabelSignal.GearSW_Lo));
	}

	/// <summary>
	/// Reads the Wheel signal and passes it to MathUtils.Scale with a 0..1 raw range and a -1..1
	/// target range before writing the Wheel axis.
	/// </summary>
	protected virtual void ScaleWheelValue()
	{
		float wheelValue = BabelInput.GetAxisValue(BabelSignal.Wheel);
		wheelValue = MathUtils.Scale(wheelValue, 0, 1f, -1f, 1f);
		this.rewiredController.SetAxisValue("Wheel", wheelValue);
	}

	/// <summary>
	/// Every button here is the negation of its Babel signal, so each one reads as pressed when the
	/// signal is low.
	/// </summary>
	protected virtual void SetSecuencialGears()
	{
		rewiredController.SetButtonValue("GearEnabled", !BabelInput.GetButtonValue(BabelSignal.GearEnable));
		rewiredController.SetButtonValue("FullGearUp", !BabelInput.GetButtonValue(BabelSignal.GearUp));
		rewiredController.SetButtonValue("FullGearDown", !BabelInput.GetButtonValue(BabelSignal.GearDown));
		rewiredController.SetButtonValue("MidGearUp", !BabelInput.GetButtonValue(BabelSignal.GearSW_Hi));
		rewiredController.SetButtonValue("MidGearDown", !BabelInput.GetButtonValue(BabelSignal.GearSW_Lo));
		rewiredController.SetButtonValue("SecuencialGearN", !BabelInput.GetButtonValue(BabelSignal.GearNeutral));
	}

	/// <summary>
	/// Rounds the Gear axis to an integer and presses only the matching button: -1 gives GearR1, 0
	/// GearN, 1 to 8 their gears, and -2 gives Gear9 or Gear10 depending on GAMASW. A reading of
	/// 2.2 rounds to 2 and sets only Gear2; a value outside -2..8 leaves every gear button
	/// released.
	/// </summary>
	protected virtual void RemapGearAxisToButtons()
	{
		Int32 gear = Mathf.RoundToInt(BabelInput.GetAxisValue(BabelSignal.Gear));
		bool GEARSWM_value = BabelInput.GetButtonValue(BabelSignal.GEARSW_M);
		bool GAMASW_value = BabelInput.GetButtonValue(BabelSignal.GAMASW);

		rewiredController.SetButtonValue("SplitterUp", GEARSWM_value);
		// SplitterUp and SplitterDown are complementary, so exactly one of them is pressed at any
		// time.
		rewiredController.SetButtonValue("SplitterDown", !GEARSWM_value);

		rewiredController.SetButtonValue("GearR1", gear == -1);
		rewiredController.SetButtonValue("GearN", gear == 0);
		rewiredController.SetButtonValue("Gear1", gear == 1);
		rewiredController.SetButtonValue("Gear2", gear == 2);
		rewiredController.SetButtonValue("Gear3", gear == 3);
		rewiredController.SetButtonValue("Gear4", gear == 4);
		rewiredController.SetButtonValue("Gear5", gear == 5);
		rewiredController.SetButtonValue("Gear6", gear == 6);
		rewiredController.SetButtonValue("Gear7", gear == 7);
		rewiredController.SetButtonValue("Gear8", gear == 8);
		rewiredController.SetButtonValue("Gear9", gear == -2 && GAMASW_value == false);
		rewiredController.SetButtonValue("Gear10", gear == -2 && GAMASW_value == true);
	}

	/// <summary>
	/// Builds a digital axis from two buttons. If both are pressed the positive one wins and gives
	/// 1, only the negative one gives -1, and neither gives 0.
	/// </summary>
	protected float TransformTwoButtonsToOneAxis(BabelSignal buttonToNegativeRange, BabelSignal buttonToPositiveRange)
	{
		if (BabelInput.GetButtonValue(buttonToPositiveRange))	return 1f;
		if (BabelInput.GetButtonValue(buttonToNegativeRange))	return -1f;

		return 0f;
	}

	protected void SetAxis(string axis, BabelSignal babelAxis)
	{
		SetAxis(axis, BabelInput.GetAxisValue(babelAxis));
	}

	/// <summary>
	/// Reads the Babel axis and passes it to MathUtils.Scale with minRaw..maxRaw as the raw range
	/// and minAxis..maxAxis as the target range before writing it.
	/// </summary>
	protected void SetAxis(string axis, BabelSignal babelAxis, float minRaw, float maxRaw, float minAxis, float maxAxis)
	{
		float value = BabelInput.GetAxisValue(babelAxis);
		value = MathUtils.Scale(value, minRaw, maxRaw, minAxis, maxAxis);
		SetAxis(axis, value);
	}

	private void SetAxis(string axis, float value)
	{
		rewiredController.SetAxisValue(axis, value);
	}

	protected virtual void CameraButtons()
	{
		rewiredController.SetButtonValue("CamDriving", BabelInput.GetButtonValue(BabelSignal.CamDriver));
		rewiredController.SetButtonValue("CamOverhead", BabelInput.GetButtonValue(BabelSignal.CamOverHead));
		rewiredController.SetButtonValue("CamSide1", BabelInput.GetButtonValue(BabelSignal.CamSide1));
		rewiredController.SetButtonValue("CamSide2", BabelInput.GetButtonValue(BabelSignal.CamSide2));
	}

}
