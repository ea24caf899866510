
/*
 * Copies Babel hardware signals onto the Rewired custom controller tagged "BabelLogSim" on each
 * input update. Besides direct copies, it combines sources: the horn also accepts a joystick
 * button, and the handbrake accepts either brake signal. The fork axes merge fork signals with
 * right-joystick signals. The steering wheel and gearbox-mode buttons change behaviour depending
 * on the raw SwitchSteeringWheel value. GetInputsFromHardware ends with SetForkInputs, the
 * overridden ScaleWheelValue and SetSecuencialGears, in that order.
 */
using UnityEngine;

public class LogSimFFBabelControllerForRewired : AbstractBabelControllerForRewiredBase {

    public override void GetInputsFromHardware() {
        rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
        rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));
        rewiredController.SetButtonValue("Warning", BabelInput.GetButtonValue(BabelSignal.Warning));

        rewiredController.SetButtonValue("DPadDown", BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("DPadUp", BabelInput.GetButtonValue(BabelSignal.DPadUp));
        rewiredController.SetButtonValue("DPadRight", BabelInput.GetButtonValue(BabelSignal.DPadRight));
        rewiredController.SetButtonValue("DPadLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft));
        rewiredController.SetButtonValue("DPadCenter", BabelInput.GetButtonValue(BabelSignal.DPadCenter));
        rewiredController.SetButtonValue("Claxon", BabelInput.GetButtonValue(BabelSignal.Claxon) || BabelInput.GetButtonValue(BabelSignal.JoystcikRightCentralButton));

        rewiredController.SetButtonValue("FrontWorkLights", BabelInput.GetButtonValue(BabelSignal.FrontWorkLights));
        rewiredController.SetButtonValue("BackWorkLights", BabelInput.GetButtonValue(BabelSignal.FrontWorkLights));
        
        rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));
        rewiredController.SetButtonValue("TurtleMode", !BabelInput.GetButtonValue(BabelSignal.RabbitMode));
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
        rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Key2));

        rewiredController.SetAxisValue("InchingPedal", BabelInput.GetAxisValue(BabelSignal.InchingPedal));
        rewiredController.SetButtonValue("Handbrake", BabelInput.GetButtonValue(BabelSignal.WaBrake) || BabelInput.GetButtonValue(BabelSignal.HandBrake));
        // DeadMan is pressed whenever the dead-man pedal axis is not above 0.5. For example, 0.7
        // gives false, while 0.5 or 0.2 give true.
        rewiredController.SetButtonValue("DeadMan", !(BabelInput.GetAxisValue(BabelSignal.DeadManPedal) > 0.5f));

        rewiredController.SetButtonValue("WheelMode180", BabelInput.GetButtonValue(BabelSignal.WheelMode180));
        rewiredController.SetButtonValue("RotaryLights", BabelInput.GetButtonValue(BabelSignal.RotaryLights));
        rewiredController.SetButtonValue("EmergencyStop", BabelInput.GetButtonValue(BabelSignal.Seta));

        SetForkInputs();
        ScaleWheelValue();
        SetSecuencialGears();
    }

    /// <summary>
    /// Each output picks, between a fork signal and a joystick signal, the scaled value with the
    /// larger magnitude, keeping its sign. Ties go to the joystick value because the comparison is
    /// strict. Some sources are negated after scaling; for example, a scaled ForkTilt of 0.4
    /// becomes -0.4 before the comparison.
    /// </summary>
    private void SetForkInputs() {
        float fork = ScaleVal(BabelInput.GetAxisValue(BabelSignal.ForkLift));
        float joystick = -1f*ScaleVal(BabelInput.GetAxisValue(BabelSignal.RightStickY));
        rewiredController.SetAxisValue("Lift", Mathf.Abs(fork ) > Mathf.Abs(joystick) ? fork : joystick);

        fork = -1 * ScaleVal(BabelInput.GetAxisValue(BabelSignal.ForkTilt));
        joystick = ScaleVal(BabelInput.GetAxisValue(BabelSignal.JoystcikRight_RollL));
        rewiredController.SetAxisValue("Tilt", Mathf.Abs(fork) > Mathf.Abs(joystick) ? fork : joystick);

        fork = -1 * ScaleVal(BabelInput.GetAxisValue(BabelSignal.ForkSideShift));
        joystick = -1*ScaleVal(BabelInput.GetAxisValue(BabelSignal.JoystcikRight_RollF));
        rewiredController.SetAxisValue("SideShift", Mathf.Abs(fork) > Mathf.Abs(joystick) ? fork : joystick);

        // ForwardShift has a single source, the scaled RightStickX, with no fork alternative.
        rewiredController.SetAxisValue("ForwardShift", ScaleVal(BabelInput.GetAxisValue(BabelSignal.RightStickX)));

        // A source whose raw value is exactly -1 contributes 0 instead of a scaled axis value, so
        // only the other source can move ForkOpenClose.
        fork = BabelInput.GetRawValue(BabelSignal.ForkOpenClose) != -1 ? ScaleVal(BabelInput.GetAxisValue(BabelSignal.ForkOpenClose)) : 0;
        joystick = BabelInput.GetRawValue(BabelSignal.ForkOpenClose2) != -1 ? ScaleVal(BabelInput.GetAxisValue(BabelSignal.ForkOpenClose2)) : 0;
        rewiredController.SetAxisValue("ForkOpenClose", Mathf.Abs(fork) > Mathf.Abs(joystick) ? fork : joystick);
        
    }

    private float GetMax(float alift, float dlift) {
        float aliftScalated = ScaleVal(alift);
        float dliftScalated = ScaleVal(dlift);

        if (Mathf.Abs(aliftScalated) > Mathf.Abs(dliftScalated)) {
            return aliftScalated;
        }
        return dliftScalated;
    }

    /// <summary>
    /// Drive, Reverse and Neutral follow the D1/R1 pair alone. The gearbox-mode buttons follow the
    /// D2/R2 pair, and also D1/R1 when the raw SwitchSteeringWheel value is not -1. Example: D1 on,
    /// D2 and R2 off and raw switch 0 give GearboxModeF true; with raw switch -1, the same inputs
    /// give GearboxModeF false and GearboxModeN true.
    /// </summary>
    protected override void SetSecuencialGears() {

        bool drive = BabelInput.GetButtonValue(BabelSignal.Gear_D1);
        bool reverse = BabelInput.GetButtonValue(BabelSignal.Gear_R1);
        bool drive2 = BabelInput.GetButtonValue(BabelSignal.Gear_D2);
        bool reverse2 = BabelInput.GetButtonValue(BabelSignal.Gear_R2);

        rewiredController.SetButtonValue("Drive", drive);
        rewiredController.SetButtonValue("Reverse", reverse);
        rewiredController.SetButtonValue("Neutral", !drive && !reverse);
        if(BabelInput.GetRawValue(BabelSignal.SwitchSteeringWheel) != -1) {
            rewiredController.SetButtonValue("GearboxModeF", drive2 || drive);
            rewiredController.SetButtonValue("GearboxModeR", reverse2 || reverse);
            rewiredController.SetButtonValue("GearboxModeN", !drive2 && !reverse2 && !drive && !reverse);
        } else {
            rewiredController.SetButtonValue("GearboxModeF", drive2);
            rewiredController.SetButtonValue("GearboxModeR", reverse2);
            rewiredController.SetButtonValue("GearboxModeN", !drive2 && !reverse2);
        }
        
    }

    /// <summary>
    /// When the raw SwitchSteeringWheel value is not -1, a value above 0.5 takes the reading from
    /// LatSteeringWheel and anything else takes it from Wheel; at -1, Wheel is used directly. The
    /// chosen reading is then scaled with bounds 0, 1, -1, 1 and written to the Wheel axis. For
    /// example, raw switch 0.8 selects LatSteeringWheel.
    /// </summary>
    protected override void ScaleWheelValue() {
        float switchSteeringWheel = BabelInput.GetRawValue(BabelSignal.SwitchSteeringWheel);
        float wheel = BabelInput.GetAxisValue(BabelSignal.Wheel);
        if (switchSteeringWheel != -1) {
            wheel = switchSteeringWheel > 0.5f ? BabelInput.GetAxisValue(BabelSignal.LatSteeringWheel) : BabelInput.GetAxisValue(BabelSignal.Wheel);
        }
        wheel = MathUtils.Scale(wheel, 0, 1, -1, 1);
        rewiredController.SetAxisValue("Wheel", wheel);
    }

    /// <summary>
    /// Logs each time it is called.
    /// </summary>
    public override string GetControllerName() {
        Debug.Log("Getting BabelLogSim controller name");
        return "BabelLogSim";
    }

    private float ScaleVal(float val) {
        return MathUtils.Scale(val, 0f, 1f, -1f, 1f);
    }
}
