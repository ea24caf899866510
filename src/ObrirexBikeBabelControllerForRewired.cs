/*
 * Maps the motorcycle rig onto the Rewired controller after the base mapping. It copies its
 * switches and gear positions, sends the two brakes as raw axes, rescales the steering, and
 * derives the Lean axis from two weight sensors.
 */
using UnityEngine;

public class ObrirexBikeBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();
        SetButton("Key1", BabelSignal.Key1);
        SetButton("Key2", BabelSignal.Ignition);
        SetButton("KillSwitch", BabelSignal.KillSwitch);
        SetButton("KickStand", BabelSignal.Kickstand);
        SetButton("SpecialLights", BabelSignal.PoliceSiren);
        // Both brakes are copied without rescaling.
        rewiredController.SetAxisValue("FrontBrake", BabelInput.GetAxisValue(BabelSignal.FrontBrake));
        rewiredController.SetAxisValue("RearBrake", BabelInput.GetAxisValue(BabelSignal.RearBrake));
        SetButton("FullGearUp", BabelSignal.FullGearUp);
        SetButton("MidGearUp", BabelSignal.MiddleGearUp);
        SetButton("MidGearDown", BabelSignal.MiddleGearDown);
        SetButton("FullGearDown", BabelSignal.FullGearDown);
        ScaleWheelValue();
        ScaleLeanValue();
       rewiredController.SetAxisValue("DeviceLean", LeanAngleWithDevice());
    }

    /// <summary>
    /// Overrides the base wheel step so that the Steer signal goes through MathUtils.Scale with a
    /// 0..1 source and a -1..1 target, then into Wheel.
    /// </summary>
    protected override void ScaleWheelValue()
    {
        float axisValue = BabelInput.GetAxisValue(BabelSignal.Steer);
        axisValue = MathUtils.Scale(axisValue, 0, 1, -1, 1);
        rewiredController.SetAxisValue("Wheel", axisValue);
    }

    private float LeanAngleWithDevice()
    {
        TryGetSteamVRDevice();
        return 0;
    }

    /// <summary>
    /// Lean is the right sensor minus the left one. For example, right 0.7 and left 0.2 give 0.5,
    /// and equal loads give 0, so leaning left yields a negative value.
    /// </summary>
    private void ScaleLeanValue()
    {
        float right = BabelInput.GetAxisValue(BabelSignal.RightWeightSensor);
        float left = BabelInput.GetAxisValue(BabelSignal.LeftWeightSensor);
        float leanValue = right - left;

        rewiredController.SetAxisValue("Lean", leanValue);
    }

    private void TryGetSteamVRDevice()
    {
    }

    private float NormalizeAngle(float angle)
    {
        angle *= Mathf.Deg2Rad;
        return Mathf.Clamp(Mathf.Atan2(Mathf.Sin(angle), Mathf.Cos(angle)), -1, 1);
    }

    public override string GetControllerName()
    {
        return "BabelMotorcycle";
    }
}
