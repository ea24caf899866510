/*
 * Writes the MaqSim rig's signals straight onto the Rewired custom controller, without calling the
 * base GetInputsFromHardware. Most elements copy one signal each. Some elements are derived
 * instead: Escape needs two buttons held together, Key2 is blocked by the emergency stop, and
 * TurtleMode, PowerMode and EqualPriority are true when their sibling signals are off. Some
 * signals also feed two elements, such as HandBrake, which sets both HandBrake and ParkingBrake,
 * and BeamLights, which sets both BeamLights and DriveLights. The gear-step overrides are empty,
 * and the horn test is virtual so a subclass can change it.
 */
using UnityEngine;


public class MaqSimBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    public override void GetInputsFromHardware()
    {
        rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
        rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));
        rewiredController.SetButtonValue("DPadDown",     BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("DPadUp",       BabelInput.GetButtonValue(BabelSignal.DPadUp));
        rewiredController.SetButtonValue("DPadRight",    BabelInput.GetButtonValue(BabelSignal.DPadRight));
        rewiredController.SetButtonValue("DPadLeft",     BabelInput.GetButtonValue(BabelSignal.DPadLeft));
        rewiredController.SetButtonValue("DPadCenter",   BabelInput.GetButtonValue(BabelSignal.DPadCenter));
        // The horn value comes from the overridable IsClaxonEnabled rather than from a single
        // signal.
        rewiredController.SetButtonValue("Claxon",       IsClaxonEnabled());
        rewiredController.SetButtonValue("PositionLights",   BabelInput.GetButtonValue(BabelSignal.PositionLights));
        rewiredController.SetButtonValue("BeamLights",       BabelInput.GetButtonValue(BabelSignal.BeamLights));
        rewiredController.SetButtonValue("FullBeamLights",   BabelInput.GetButtonValue(BabelSignal.FullBeamLights));
        rewiredController.SetButtonValue("LightsBurst",      BabelInput.GetButtonValue(BabelSignal.LightsBurst));
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        // Escape fires only while DPadUp and DPadDown are held in the same update. Each of them on
        // its own still reaches only its DPad element.
        rewiredController.SetButtonValue("Escape",       BabelInput.GetButtonValue(BabelSignal.DPadUp) && (BabelInput.GetButtonValue(BabelSignal.DPadDown)));

        // The retarder pedal is driven from the Clutch signal. The track and joystick axes below
        // pass a 0..1 source range and a -1..1 target range to SetAxis.
        SetAxis("RetarderPedal", BabelSignal.Clutch);
        SetAxis("Brake", BabelSignal.Brake);
        SetAxis("TracksRight", BabelSignal.RightTrack, 0f, 1f, -1f, 1f);
        SetAxis("TracksLeft", BabelSignal.LeftTrack, 0f, 1f, -1f, 1f);
        SetAxis("LeftJoyStickX", BabelSignal.LeftStickX, 0f, 1f, -1f, 1f);
        SetAxis("LeftJoyStickY", BabelSignal.LeftStickY, 0f, 1f, -1f, 1f);
        SetAxis("RightJoyStickX", BabelSignal.RightStickX, 0f, 1f, -1f, 1f);
        SetAxis("RightJoyStickY", BabelSignal.RightStickY, 0f, 1f, -1f, 1f);
        // The RpmHandler axis is fed from the RPMVibration signal.
        SetAxis("RpmHandler", BabelSignal.RPMVibration);
        ScaleWheelValue();

        SetButton("Warning", BabelSignal.Warning);
        SetButton("Wiper1",            BabelSignal.Wiper1);
        // Either wiper signal turns Wiper2 on.
        rewiredController.SetButtonValue("Wiper2", BabelInput.GetButtonValue(BabelSignal.Wiper2) || BabelInput.GetButtonValue(BabelSignal.Wiper));
        SetButton("Wiper3",            BabelSignal.Wiper3);
        SetButton("Key1",              BabelSignal.Key1);
        // Key2 is forced false while EmergEngineStop is on, so the engine-start position is
        // ignored during an emergency stop.
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Key2) && !BabelInput.GetButtonValue(BabelSignal.EmergEngineStop));
        SetButton("HandBrake",         BabelSignal.HandBrake);
        SetButton("Belt",              BabelSignal.Belt);
        SetButton("Reverse", BabelSignal.ReverseGear);
        SetButton("Neutral", BabelSignal.GearNeutral);        
        SetButton("Drive", BabelSignal.ForwardGear);
        SetButton("RabbitMode", BabelSignal.RabbitMode);
        // TurtleMode is the inverse of RabbitMode, so exactly one of the two is true in each
        // update.
        rewiredController.SetButtonValue("TurtleMode", !BabelInput.GetButtonValue(BabelSignal.RabbitMode));
        SetButton("BucketLocked",      BabelSignal.BucketLocked);
        SetButton("HeavyLoadMode", BabelSignal.HeavyLoadMode);
        SetButton("EcoMode", BabelSignal.EcoMode);
        // PowerMode is the middle setting: it is true only when neither EcoMode nor HighPowerMode
        // is held. With both held, none of the three power elements is derived as the middle
        // setting, and EcoMode and HighPowerMode are both true.
        rewiredController.SetButtonValue("PowerMode",        !BabelInput.GetButtonValue(BabelSignal.EcoMode) && !BabelInput.GetButtonValue(BabelSignal.HighPowerMode));
        SetButton("HighPowerMode", BabelSignal.HighPowerMode);
        SetButton("BoomPrority", BabelSignal.BoomPriority);
        SetButton("SwingPriority", BabelSignal.SwingPriority);
        // EqualPriority is true only when neither the boom nor the swing priority signal is on.
        rewiredController.SetButtonValue("EqualPriority",    !BabelInput.GetButtonValue(BabelSignal.BoomPriority) && !BabelInput.GetButtonValue(BabelSignal.SwingPriority));
        SetButton("AguilonMode", BabelSignal.BlockAguilonMode);
        SetButton("IdleMode", BabelSignal.IdleEngine);
        SetButton("RotatingLight", BabelSignal.RotaryLights);
        SetButton("DumpDown", BabelSignal.BucketDown);
        SetButton("DumpUp", BabelSignal.BucketUp);
        SetButton("FloatingDump", BabelSignal.FloatingDump);
        SetButton("FixedDump", BabelSignal.FixedDump);
        SetButton("LoadBrake", BabelSignal.LoadBrake);
        SetButton("ParkingBrake", BabelSignal.HandBrake);
        SetButton("SpeedLimitDisabler", BabelSignal.SpeedLimiterDisabler);
        SetButton("DriveLights", BabelSignal.BeamLights);
        SetButton("WorkAndDriveLights", BabelSignal.FrontWorkLights);
        SetButton("CruiseMode", BabelSignal.CruiseMode);
        SetButton("RetarderMode", BabelSignal.RetarderMode);
        SetButton("GrillsDry", BabelSignal.GrillsDry);
        SetButton("SetSpeed&SpeedDown", BabelSignal.SetOrSpeedDown);
        SetButton("SpeedUp", BabelSignal.SpeedUp);
        SetButton("BlockSticks", BabelSignal.BlockSticks);
    }

    public override string GetControllerName()
    {
        return "BabelMaqSim";
    }

    /// <summary>
    /// These empty overrides make any call to these gear steps do nothing for this rig.
    /// </summary>
    protected override void RemapGearAxisToButtons()
    {
    }

    protected override void SetAutomaticMode()
    {
    }

    protected override void SetSecuencialGears()
    {
    }

    /// <summary>
    /// Returns true if any of the four horn signals is on.
    /// </summary>
    protected virtual bool IsClaxonEnabled()
    {
        return BabelInput.GetButtonValue(BabelSignal.Claxon) ||
               BabelInput.GetButtonValue(BabelSignal.Claxon1) ||
               BabelInput.GetButtonValue(BabelSignal.Claxon2) ||
               BabelInput.GetButtonValue(BabelSignal.Claxon3);
    }
}
