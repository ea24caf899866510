/*
 * Maps Babel signals to Rewired input for two cockpit wirings, RG31 and LMV, chosen once in
 * Initialize by whether the GearHw signal reads anything other than -1. GetInputsFromHardware runs
 * the shared wheel, pedal, D-pad and differential-lock mapping first, then the branch for the
 * chosen wiring, and last the Escape, Claxon and Belt buttons. When the wiring is not RG31,
 * Initialize builds two FilteredSignalEdge objects whose OnHigh handlers toggle the PowerSwitch
 * and TransferBoxLow buttons, so those two act as latches rather than following their switches.
 * The base class's own GetInputsFromHardware is not called, so signals such as Clutch are not
 * written here.
 */
using System;
using UnityEngine;
using Rewired;

public class VALRETRABabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
	/// <summary>
	/// Fixed once Initialize has run. Dispose and every poll branch on it, and the LMV edge objects
	/// exist only while it is false.
	/// </summary>
	private bool IsRg31;

    /// <summary>
    /// Edge detector over the Bateria switch; its OnHigh toggles _isPowerSwitchFlankedSignal.
    /// </summary>
    private FilteredSignalEdge _powerSwitchFlankedSignal;
    /// <summary>
    /// Latched PowerSwitch state, which starts false and flips once for each OnHigh event.
    /// </summary>
    private bool _isPowerSwitchFlankedSignal;

    /// <summary>
    /// Same pattern for the TransferBoxLow switch, LMV wiring only.
    /// </summary>
    private FilteredSignalEdge _transferBoxLowFlankedSignal;
    private bool _isTransferBoxLowFlankedSignal;

    public override void Initialize() 
	{
		base.Initialize();
		// Read after base.Initialize has started Babel. A GearHw reading of -1 selects LMV, and
		// any other value selects RG31.
		IsRg31 = (BabelInput.GetRawValue(BabelSignal.GearHw) != -1);

        if (IsRg31 == false)
        {
		    // Takes the method group as its input. Update is reached only through
		    // SetLMVFlankedSignals, so these detectors advance only on LMV polls.
		    _powerSwitchFlankedSignal = new FilteredSignalEdge(IsPowerSwitch, 0.01f, 0.01f);
		    _powerSwitchFlankedSignal.OnHigh += ChangePowerSwitchFlankedSignal;

		    _transferBoxLowFlankedSignal = new FilteredSignalEdge(IsTransferBoxLow, 0.01f, 0.01f);
		    _transferBoxLowFlankedSignal.OnHigh += ChangeTransferBoxLowFlankedSignal;
        }
    }

	public override void Dispose()
	{
		base.Dispose();

        // The edge objects are created only on the LMV path, so unsubscribing is limited to that
        // path; IsRg31 still holds its Initialize value here.
        if (IsRg31 == false)
        {
		    _powerSwitchFlankedSignal.OnHigh -= ChangePowerSwitchFlankedSignal;
		    _transferBoxLowFlankedSignal.OnHigh -= ChangeTransferBoxLowFlankedSignal;
        }
	}

    public override void GetInputsFromHardware() 
	{
		// ScaleWheelValue comes from the base class and maps the Wheel reading from a 0..1 range
		// to a -1..1 range.
		ScaleWheelValue();
		SetPedals();
		SetCrosshead();
		SetDifferentialLock();

		if (IsRg31)
		{
			SetRG31Lights();
			SetRG31Gearbox();
			SetRG31IgnitionSystem();
			SetRG31Wipers();
			SetBlackoutSignals();
			// On RG31 either HandBrake or FRemolq presses HandBrake; on LMV only the HandBrake
			// signal counts.
			rewiredController.SetButtonValue("HandBrake", BabelInput.GetButtonValue(BabelSignal.HandBrake) || BabelInput.GetButtonValue(BabelSignal.FRemolq));
		}
		else
		{
			SetLMVLights();
			SetLMVGearbox();
			SetLMVIgnitionSystem();
			SetLMVWipers();
	        // Advances both edge detectors. PowerSwitch and TransferBoxLow are written only inside
	        // their OnHigh handlers, not on every poll.
	        SetLMVFlankedSignals();
			SetHeatingSignals();
	        AirConditioningLMV();
			PressureLMV();
			rewiredController.SetButtonValue("ABS", BabelInput.GetButtonValue(BabelSignal.AbsInput));
			rewiredController.SetButtonValue("HandBrake", BabelInput.GetButtonValue(BabelSignal.HandBrake));
		}

		// Escape is the DPadUp plus DPadDown chord, and both wirings share it.
		rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
		rewiredController.SetButtonValue("Claxon", BabelInput.GetButtonValue(BabelSignal.Claxon));
		rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));
	}

	private void SetBlackoutSignals()
	{
		// Used on RG31 only; there, BlackSwi also forces every light button off in SetRG31Lights.
		rewiredController.SetButtonValue("Blackout", BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("Dash", BabelInput.GetButtonValue(BabelSignal.DashBut));
	}

	private void SetHeatingSignals()
	{
		rewiredController.SetButtonValue("MirrorHeating", BabelInput.GetButtonValue(BabelSignal.MirrorHeating));
		rewiredController.SetButtonValue("WindshieldHeating", BabelInput.GetButtonValue(BabelSignal.WindshieldHeating));
		rewiredController.SetButtonValue("AuxHeating", BabelInput.GetButtonValue(BabelSignal.AuxHeating));
	}

	private void SetDifferentialLock()
	{
		rewiredController.SetButtonValue("DiffLockForward", BabelInput.GetButtonValue(BabelSignal.DifDel));
		rewiredController.SetButtonValue("DiffLockLong", BabelInput.GetButtonValue(BabelSignal.DifLong));
		rewiredController.SetButtonValue("DiffLockRear", BabelInput.GetButtonValue(BabelSignal.DifTras));
	}

	private void SetCrosshead()
	{
		rewiredController.SetButtonValue("DPadDown", BabelInput.GetButtonValue(BabelSignal.DPadDown));
		rewiredController.SetButtonValue("DPadUp", BabelInput.GetButtonValue(BabelSignal.DPadUp));
		rewiredController.SetButtonValue("DPadRight", BabelInput.GetButtonValue(BabelSignal.DPadRight));
		rewiredController.SetButtonValue("DPadLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft));
		rewiredController.SetButtonValue("DPadCenter", BabelInput.GetButtonValue(BabelSignal.DPadCenter));
		// Head-out chords need a side direction held together with DPadDown, while the single
		// D-pad buttons above stay pressed too.
		rewiredController.SetButtonValue("HeadOutLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
		rewiredController.SetButtonValue("HeadOutRight", BabelInput.GetButtonValue(BabelSignal.DPadRight) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
	}

	private void SetRG31Wipers()
	{
		rewiredController.SetButtonValue("Wiper1", BabelInput.GetButtonValue(BabelSignal.Wiper1));
		// Babel's Wiper2 signal drives the Rewired Wiper3 button, and this class writes no Wiper2
		// button.
		rewiredController.SetButtonValue("Wiper3", BabelInput.GetButtonValue(BabelSignal.Wiper2));
	}

	private void SetLMVWipers()
	{
		// Wiper0 pressed turns both buttons off. With Wiper0 released, Wiper1 pressed gives Wiper1
		// and Wiper1 released gives Wiper3, so exactly one of the two is set unless Wiper0 is on.
		rewiredController.SetButtonValue("Wiper1", !BabelInput.GetButtonValue(BabelSignal.Wiper0) && BabelInput.GetButtonValue(BabelSignal.Wiper1));
		rewiredController.SetButtonValue("Wiper3", !BabelInput.GetButtonValue(BabelSignal.Wiper0) && !BabelInput.GetButtonValue(BabelSignal.Wiper1));
	}

	private void SetLMVIgnitionSystem()
	{
		// LMV uses Arranque and Key where RG31 uses MotorOn and Baton for the same Rewired names.
		rewiredController.SetButtonValue("Ignition", BabelInput.GetButtonValue(BabelSignal.Arranque));
		rewiredController.SetButtonValue("DashboardSwitch", BabelInput.GetButtonValue(BabelSignal.Key));
	}

	private void SetRG31IgnitionSystem()
	{
		rewiredController.SetButtonValue("Ignition", BabelInput.GetButtonValue(BabelSignal.MotorOn));
		rewiredController.SetButtonValue("BatteryUp", BabelInput.GetButtonValue(BabelSignal.ManiUp));
		rewiredController.SetButtonValue("BatteryDown", BabelInput.GetButtonValue(BabelSignal.ManiDown));
		rewiredController.SetButtonValue("DashboardSwitch", BabelInput.GetButtonValue(BabelSignal.Baton));
	}

	private void SetPedals()
	{
		rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
		rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
	}

	private void SetLMVLights()
	{
		rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
		rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));
		rewiredController.SetButtonValue("FrontFogLights", BabelInput.GetButtonValue(BabelSignal.FrontFogLights));
		rewiredController.SetButtonValue("BackFogLights", BabelInput.GetButtonValue(BabelSignal.BackFogLights));
		// The beam switch also implies position lights, and FullBeamLights and LightsBurst need
		// one of the two on. For example, LightsBurst pressed with both light switches off leaves
		// LightsBurst released.
		rewiredController.SetButtonValue("PositionLights", BabelInput.GetButtonValue(BabelSignal.PositionLights) || BabelInput.GetButtonValue(BabelSignal.BeamLights));
		rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.BeamLights));
		rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.FullBeamLights) && (BabelInput.GetButtonValue(BabelSignal.PositionLights) || BabelInput.GetButtonValue(BabelSignal.BeamLights)));
		rewiredController.SetButtonValue("LightsBurst", BabelInput.GetButtonValue(BabelSignal.LightsBurst) && (BabelInput.GetButtonValue(BabelSignal.PositionLights) || BabelInput.GetButtonValue(BabelSignal.BeamLights)));
		rewiredController.SetButtonValue("Warning", BabelInput.GetButtonValue(BabelSignal.Warning));
	}

	private void SetRG31Lights()
	{
		// Each RG31 light is masked by BlackSwi: while it is pressed, every light button reads as
		// released whatever its own switch says.
		rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("FrontFogLights", BabelInput.GetButtonValue(BabelSignal.FrontFogLights) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("BackFogLights", BabelInput.GetButtonValue(BabelSignal.FrontFogLights) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("PositionLights", BabelInput.GetButtonValue(BabelSignal.PositionLights) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		// BeamLights, FullBeamLights and LightsBurst also need PositionLights here, unlike LMV,
		// where the beam switch alone is enough.
		rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.BeamLights) && BabelInput.GetButtonValue(BabelSignal.PositionLights) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.FullBeamLights) && BabelInput.GetButtonValue(BabelSignal.PositionLights) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("LightsBurst", BabelInput.GetButtonValue(BabelSignal.LightsBurst) && BabelInput.GetButtonValue(BabelSignal.PositionLights) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
		rewiredController.SetButtonValue("Warning", BabelInput.GetButtonValue(BabelSignal.Warning) && !BabelInput.GetButtonValue(BabelSignal.BlackSwi));
	}

	private void SetLMVGearbox()
	{
		rewiredController.SetButtonValue("Drive", BabelInput.GetButtonValue(BabelSignal.GearD));
		rewiredController.SetButtonValue("Neutral", BabelInput.GetButtonValue(BabelSignal.GearN));
		rewiredController.SetButtonValue("Reverse", BabelInput.GetButtonValue(BabelSignal.GearR));
		rewiredController.SetButtonValue("Drive1", BabelInput.GetButtonValue(BabelSignal.Gear1));
		rewiredController.SetButtonValue("Drive2", BabelInput.GetButtonValue(BabelSignal.Gear2));
		rewiredController.SetButtonValue("Drive3", BabelInput.GetButtonValue(BabelSignal.Gear3));
	}

	private void SetRG31Gearbox()
	{
		// The gearbox position is an integer code from GearHw: 2 Reverse, 3 Neutral, 4 Drive, and
		// 5 to 8 Drive1 to Drive4. A reading of 4.9 rounds to 5 and sets only Drive1; codes
		// outside 2..8 leave all of them released.
		Int32 gear = Mathf.RoundToInt(BabelInput.GetRawValue(BabelSignal.GearHw));
		
		rewiredController.SetButtonValue("Reverse", gear == 2);
		rewiredController.SetButtonValue("Neutral", gear == 3);
		rewiredController.SetButtonValue("Drive", gear == 4);
		rewiredController.SetButtonValue("Drive1", gear == 5);
		rewiredController.SetButtonValue("Drive2", gear == 6);
		rewiredController.SetButtonValue("Drive3", gear == 7);
		rewiredController.SetButtonValue("Drive4", gear == 8);
		// These are read directly with no edge latching, unlike the LMV TransferBoxLow.
		rewiredController.SetButtonValue("TransferBoxHigh", BabelInput.GetButtonValue(BabelSignal.TransferBoxHigh));
		rewiredController.SetButtonValue("TransferBoxLow", BabelInput.GetButtonValue(BabelSignal.TransferBoxLow));
	}

	private void AirConditioningLMV()
	{
		// Air levers are passed on as unscaled axes.
		rewiredController.SetAxisValue("AirLever1", BabelInput.GetAxisValue(BabelSignal.AirLever1));
		rewiredController.SetAxisValue("AirLever2", BabelInput.GetAxisValue(BabelSignal.AirLever2));
		rewiredController.SetAxisValue("AirLever3", BabelInput.GetAxisValue(BabelSignal.AirLever3));
		rewiredController.SetAxisValue("AirLever4", BabelInput.GetAxisValue(BabelSignal.AirLever4));

		rewiredController.SetButtonValue("AirSwitch", BabelInput.GetButtonValue(BabelSignal.AirSwitch));
		rewiredController.SetButtonValue("FanSpeed0", BabelInput.GetButtonValue(BabelSignal.FanSpeed0));
		rewiredController.SetButtonValue("FanSpeed1", BabelInput.GetButtonValue(BabelSignal.FanSpeed1));
	}

	private void PressureLMV()
	{
		rewiredController.SetButtonValue("RoadTirePressure", BabelInput.GetButtonValue(BabelSignal.InflationRoad));
		rewiredController.SetButtonValue("TrailTirePressure", BabelInput.GetButtonValue(BabelSignal.InflationTrail));
		rewiredController.SetButtonValue("SandTirePressure", BabelInput.GetButtonValue(BabelSignal.InflationSand));
		rewiredController.SetButtonValue("CriticTirePressure", BabelInput.GetButtonValue(BabelSignal.InflationCritic));
		rewiredController.SetButtonValue("InflationOn", BabelInput.GetButtonValue(BabelSignal.InflationOn));
		rewiredController.SetButtonValue("InflationLoad", BabelInput.GetButtonValue(BabelSignal.InflationLoad));
		rewiredController.SetButtonValue("InflationStandBy", BabelInput.GetButtonValue(BabelSignal.InflationStandBy));
	}

	private void SetLMVFlankedSignals()
	{
		// Update must run on each poll for the OnHigh events to fire. It is reached only on the
		// LMV branch, where these fields are set.
		this._powerSwitchFlankedSignal.Update();
		this._transferBoxLowFlankedSignal.Update();
	}

	private bool IsPowerSwitch()
	{
		return (BabelInput.GetButtonValue(BabelSignal.Bateria));
	}

	private bool IsTransferBoxLow()
	{
		return (BabelInput.GetButtonValue(BabelSignal.TransferBoxLow));
	}

    private void ChangePowerSwitchFlankedSignal()
    {
         // Flips on each OnHigh, so the first event sets PowerSwitch to true and the second sets
         // it back to false; the Rewired value is written only here.
         _isPowerSwitchFlankedSignal = !_isPowerSwitchFlankedSignal;
         rewiredController.SetButtonValue("PowerSwitch", _isPowerSwitchFlankedSignal);
    }

    private void ChangeTransferBoxLowFlankedSignal()
    {
         // Same latch for TransferBoxLow: it starts false and flips once for each OnHigh event.
         _isTransferBoxLowFlankedSignal = !_isTransferBoxLowFlankedSignal;
         rewiredController.SetButtonValue("TransferBoxLow", _isTransferBoxLowFlankedSignal);
    }

    public override string GetControllerName()
    {
        return "BabelMilitary";
    }
}
