/*
 * Copies Babel hardware signals onto the Rewired custom controller tagged "BabelConstruSim" each
 * time GetInputsFromHardware runs. It writes buttons and axes by element name, either with direct
 * SetButtonValue/SetAxisValue calls or through the base helpers SetAxis and SetButton. Most
 * elements are one-to-one copies. A few combine several signals: the horn, the second wiper, the
 * Escape chord, the turtle/rabbit pair and the two track axes. The three gear hooks inherited from
 * the base class are overridden with empty bodies.
 */
using Rewired;
using UnityEngine;

public class ConstrusimBabelControllerForRewired : AbstractBabelControllerForRewiredBase {

    public override void GetInputsFromHardware() {
        
        rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
        rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));

        rewiredController.SetButtonValue("DPadDown", BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("DPadUp", BabelInput.GetButtonValue(BabelSignal.DPadUp));
        rewiredController.SetButtonValue("DPadRight", BabelInput.GetButtonValue(BabelSignal.DPadRight));
        rewiredController.SetButtonValue("DPadLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft));
        rewiredController.SetButtonValue("DPadCenter", BabelInput.GetButtonValue(BabelSignal.DPadCenter));
        rewiredController.SetButtonValue("Claxon", IsClaxonEnabled());
        rewiredController.SetButtonValue("PositionLights", BabelInput.GetButtonValue(BabelSignal.PositionLights));
        rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.BeamLights));
        rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.FullBeamLights));
        rewiredController.SetButtonValue("LightsBurst", BabelInput.GetButtonValue(BabelSignal.LightsBurst));

        rewiredController.SetButtonValue("GearShiftUp", BabelInput.GetButtonValue(BabelSignal.GearUp));
        rewiredController.SetButtonValue("GearShiftDown", BabelInput.GetButtonValue(BabelSignal.GearDown));
        rewiredController.SetButtonValue("AutomaticModeUp", BabelInput.GetButtonValue(BabelSignal.FullGearUp)); 
        rewiredController.SetButtonValue("AutomaticModeDown", BabelInput.GetButtonValue(BabelSignal.FullGearDown));
        rewiredController.SetButtonValue("SwingBlocked", BabelInput.GetButtonValue(BabelSignal.BlockSwing));
        rewiredController.SetButtonValue("InputsBlocked", BabelInput.GetButtonValue(BabelSignal.BlockInput));
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        rewiredController.SetAxisValue("Decelerator", BabelInput.GetAxisValue(BabelSignal.Throttle));
        // Escape is a chord: it is true only while DPadUp and DPadDown are both held. For example,
        // up true and down false gives false, while each direction still reaches its own DPad
        // button above.
        rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));

        // The two-argument SetAxis calls rely on the helper's remaining parameters as declared in
        // the base class. The stick, lean, rotation, shift and articulation axes below pass 0, 1,
        // -1, 1, the same bounds ScaleVal gives MathUtils.Scale.
        SetAxis("RetarderPedal", BabelSignal.Clutch);
        SetAxis("Brake", BabelSignal.Brake);
        SetTracks();
        SetAxis("LeftJoyStickY", BabelSignal.LeftStickY, 0, 1, -1, 1);
        SetAxis("RightJoyStickY", BabelSignal.RightStickY, 0, 1, -1, 1);
        SetAxis("LeftJoyStickX", BabelSignal.LeftStickX, 0, 1, -1, 1);
        SetAxis("RightJoyStickX", BabelSignal.RightStickX, 0, 1, -1, 1);
        // RpmHandler and HandAccelerator both follow the HandAccelerator signal, so either element
        // name sees the same value.
        SetAxis("RpmHandler", BabelSignal.HandAccelerator);
        SetAxis("HandAccelerator", BabelSignal.HandAccelerator);
        SetAxis("FrontWheelsLean", BabelSignal.JoyLWheel6, 0, 1, -1, 1);
        SetAxis("CircleRotation", BabelSignal.JoyRWheel6, 0, 1, -1, 1);
        SetAxis("DrawbarShift", BabelSignal.JoyLWheel1, 0, 1, -1, 1);
        SetAxis("MotograderArticulation", BabelSignal.CabinRot, 0, 1, -1, 1);

        ScaleWheelValue();

        SetButton("MoldboardTipUp", BabelSignal.JoyRPulsH9);
        SetButton("MoldboardTipDown", BabelSignal.JoyRPulsH10);
        SetButton("LeftStabilizerUp", BabelSignal.LeftAuxJoyUp);
        SetButton("LeftStabilizerDown", BabelSignal.LeftAuxJoyDown);
        SetButton("RightStabilizerUp", BabelSignal.RightAuxJoyUp);
        SetButton("RightStabilizerDown", BabelSignal.RightAuxJoyDown);
        SetButton("Warning", BabelSignal.Warning);
        SetButton("Wiper1", BabelSignal.Wiper1);
        // Wiper2 is on when either the Wiper2 or the plain Wiper signal is on.
        rewiredController.SetButtonValue("Wiper2", BabelInput.GetButtonValue(BabelSignal.Wiper2) || BabelInput.GetButtonValue(BabelSignal.Wiper));
        SetButton("Wiper3", BabelSignal.Wiper3);
        SetButton("Key1", BabelSignal.Key1);
        SetButton("Key2", BabelSignal.Key2);
        SetButton("HandBrake", BabelSignal.HandBrake);
        SetButton("Belt", BabelSignal.Belt);
        SetButton("Reverse", BabelSignal.ReverseGear);
        SetButton("Neutral", BabelSignal.GearNeutral);
        SetButton("Drive", BabelSignal.ForwardGear);

        SetButton("RabbitMode", BabelSignal.RabbitMode);
        // TurtleMode is always the opposite of RabbitMode, so exactly one of the two buttons is
        // pressed on each update.
        rewiredController.SetButtonValue("TurtleMode", !BabelInput.GetButtonValue(BabelSignal.RabbitMode));
        SetButton("BucketLocked", BabelSignal.BucketLocked);
        SetButton("AguilonMode", BabelSignal.BlockAguilonMode);

        SetButton("RotatingLight", BabelSignal.RotaryLights);
        // ParkingBrake repeats HandBrake and DriveLights repeats BeamLights, so maps bound to
        // either name get the same state.
        SetButton("ParkingBrake", BabelSignal.HandBrake);
        SetButton("DriveLights", BabelSignal.BeamLights);
        SetButton("FullBeamLights", BabelSignal.FullBeamLights);
        SetButton("FrontWorkLights", BabelSignal.FrontWorkLights);
        SetButton("BackWorkLights", BabelSignal.BackWorkLights);

        SetButton("BlockSticks", BabelSignal.BlockSticks);
        SetButton("BackhoeMode", BabelSignal.BackhoeMode);
        SetButton("CabinAutoCenter", BabelSignal.JoyLPuls5);

        SetButton("IsoSaeMode", BabelSignal.IsoSaeMode);

    }

    /// <summary>
    /// Each side merges two sources, the track axis and the retro pedal, both passed through
    /// ScaleVal, and keeps the one with the larger magnitude, sign included. Example: scaled right
    /// 0.3 and rightRetro -0.8 give |0.3| &lt; |-0.8|, so TracksRight is -0.8. On equal magnitudes
    /// the strict comparison picks the retro value.
    /// </summary>
    private void SetTracks() {
        float right = ScaleVal(BabelInput.GetAxisValue(BabelSignal.RightTrack));
        float rightRetro = ScaleVal(BabelInput.GetAxisValue(BabelSignal.RRetroPed));
        rewiredController.SetAxisValue("TracksRight", Mathf.Abs(right) > Mathf.Abs(rightRetro) ? right : rightRetro);
        float left = ScaleVal(BabelInput.GetAxisValue(BabelSignal.LeftTrack));
        float leftRetro = ScaleVal(BabelInput.GetAxisValue(BabelSignal.LRetroPed));
        rewiredController.SetAxisValue("TracksLeft", Mathf.Abs(left) > Mathf.Abs(leftRetro) ? left : leftRetro);
    }

    public override string GetControllerName() {
        return "BabelConstruSim";
    }

    /// <summary>
    /// These three overrides have empty bodies, so any call reaching them on this class writes no
    /// buttons.
    /// </summary>
    protected override void RemapGearAxisToButtons() {
    }

    protected override void SetAutomaticMode() {
    }

    protected override void SetSecuencialGears() {
    }

    /// <summary>
    /// Virtual so a subclass can change which signals count as the horn. It returns true if any of
    /// Claxon, Claxon1, Claxon2 or Claxon3 is on, and false only when all four are off.
    /// </summary>
    protected virtual bool IsClaxonEnabled() {
        return BabelInput.GetButtonValue(BabelSignal.Claxon) || BabelInput.GetButtonValue(BabelSignal.Claxon1) || BabelInput.GetButtonValue(BabelSignal.Claxon2) || BabelInput.GetButtonValue(BabelSignal.Claxon3);
    }

    /// <summary>
    /// Calls MathUtils.Scale with source bounds 0 and 1 and target bounds -1 and 1, so both track
    /// sources share one scale before SetTracks compares magnitudes.
    /// </summary>
    private float ScaleVal(float val) {
        return MathUtils.Scale(val, 0f, 1f, -1f, 1f);
    }
}
