/*
 * Copies Babel hardware signals onto the Rewired custom controller tagged "BabelLift" on each
 * input update. Most buttons and axes are direct copies, with a few renamed sources: Key2 follows
 * Ignition, the Clutch axis follows LowGas and FullBeamLights follows LiftLights. Each of the four
 * fork axes merges a fork signal with a retractable-fork signal. Gears come from two selector
 * buttons through SetSecuencialGears, which runs last, after the base ScaleWheelValue.
 */
using Rewired;
using UnityEngine;

public class LiftSimBabelControllerForRewired : AbstractBabelControllerForRewiredBase {

    public override void GetInputsFromHardware() {
        rewiredController.SetButtonValue("LeftBlinker", BabelInput.GetButtonValue(BabelSignal.LeftBlinker));
        rewiredController.SetButtonValue("RightBlinker", BabelInput.GetButtonValue(BabelSignal.RightBlinker));

        rewiredController.SetButtonValue("DPadDown", BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("DPadUp", BabelInput.GetButtonValue(BabelSignal.DPadUp));
        rewiredController.SetButtonValue("DPadRight", BabelInput.GetButtonValue(BabelSignal.DPadRight));
        rewiredController.SetButtonValue("DPadLeft", BabelInput.GetButtonValue(BabelSignal.DPadLeft));
        rewiredController.SetButtonValue("DPadCenter", BabelInput.GetButtonValue(BabelSignal.DPadCenter));
        rewiredController.SetButtonValue("Claxon", BabelInput.GetButtonValue(BabelSignal.Claxon));
        rewiredController.SetButtonValue("PositionLights", BabelInput.GetButtonValue(BabelSignal.PositionLights));
        rewiredController.SetButtonValue("BeamLights", BabelInput.GetButtonValue(BabelSignal.BeamLights));
        rewiredController.SetButtonValue("FullBeamLights", BabelInput.GetButtonValue(BabelSignal.LiftLights));
        rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));
        // TurtleMode is the inverse of RabbitMode, so one of the two modes is always reported.
        bool turtleMode = !BabelInput.GetButtonValue(BabelSignal.RabbitMode);
        float throttle = BabelInput.GetAxisValue(BabelSignal.Throttle);
        rewiredController.SetButtonValue("TurtleMode", turtleMode);
        rewiredController.SetAxisValue("Throttle", throttle);
        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
        // Escape fires only while DPadUp and DPadDown are held together.
        rewiredController.SetButtonValue("Escape", BabelInput.GetButtonValue(BabelSignal.DPadUp) && BabelInput.GetButtonValue(BabelSignal.DPadDown));
        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Ignition));
        rewiredController.SetAxisValue("Clutch", BabelInput.GetAxisValue(BabelSignal.LowGas));
        rewiredController.SetButtonValue("WaBrake", BabelInput.GetButtonValue(BabelSignal.WaBrake));
        rewiredController.SetButtonValue("RotaryLights", BabelInput.GetButtonValue(BabelSignal.RotaryLights));
        rewiredController.SetButtonValue("AccesorieControl1", BabelInput.GetButtonValue(BabelSignal.AccesorieControl1));

        SetForkInputs();
        ScaleWheelValue();
        SetSecuencialGears();
    }

    /// <summary>
    /// For each of Lift, Tilt, SideShift and ForwardShift, GetMax scales both candidates and keeps
    /// the one with the larger magnitude after scaling, sign included.
    /// </summary>
    private void SetForkInputs() {
        float fork = BabelInput.GetAxisValue(BabelSignal.ForkLift);
        float retractable = BabelInput.GetAxisValue(BabelSignal.RetractableForkLift);
        rewiredController.SetAxisValue("Lift", GetMax(fork, retractable));
        fork = BabelInput.GetAxisValue(BabelSignal.ForkTilt);
        retractable = BabelInput.GetAxisValue(BabelSignal.RetractableForkTilt);
        rewiredController.SetAxisValue("Tilt", GetMax(fork, retractable));
        fork = BabelInput.GetAxisValue(BabelSignal.ForkSideShift);
        retractable = BabelInput.GetAxisValue(BabelSignal.RetractableForkSideShift);
        rewiredController.SetAxisValue("SideShift", GetMax(fork, retractable));
        fork = BabelInput.GetAxisValue(BabelSignal.AccesorieControl1);
        retractable = BabelInput.GetAxisValue(BabelSignal.RetractableForkForwardShift);
        rewiredController.SetAxisValue("ForwardShift", GetMax(fork, retractable));
    }

    /// <summary>
    /// Scales both inputs with ScaleVal and returns the one whose absolute value is larger; ties
    /// return the second. Example: scaled values 0.2 and -0.6 give -0.6, and 0.5 and -0.5 also give
    /// -0.5.
    /// </summary>
    private float GetMax(float alift, float dlift) {
        float aliftScalated = ScaleVal(alift);
        float dliftScalated = ScaleVal(dlift);

        if (Mathf.Abs(aliftScalated) > Mathf.Abs(dliftScalated)) {
            return aliftScalated;
        }
        return dliftScalated;
    }

    /// <summary>
    /// Maps the D1 and R1 selector buttons to AutomaticModeUp and AutomaticModeDown, and reports
    /// GearN when neither is on. With both on, both mode buttons are pressed and GearN is false.
    /// </summary>
    protected override void SetSecuencialGears() {
        bool drive = BabelInput.GetButtonValue(BabelSignal.Gear_D1);
        bool reverse = BabelInput.GetButtonValue(BabelSignal.Gear_R1);

        rewiredController.SetButtonValue("AutomaticModeUp", drive);
        rewiredController.SetButtonValue("AutomaticModeDown", reverse);
        rewiredController.SetButtonValue("GearN", !drive && !reverse);
    }

    /// <summary>
    /// Logs on every call.
    /// </summary>
    public override string GetControllerName() {
        Debug.Log("Getting BabelLift controller name");
        return "BabelLift";
    }

    /// <summary>
    /// Calls MathUtils.Scale with source bounds 0 and 1 and target bounds -1 and 1 before GetMax
    /// compares magnitudes.
    /// </summary>
    private float ScaleVal(float val) {
        return MathUtils.Scale(val, 0f, 1f, -1f, 1f);
    }
}
