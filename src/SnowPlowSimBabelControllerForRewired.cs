/*
 * Extends the truck mapping for the snowplow rig by copying blade, salt and snowplow light signals
 * after the full truck sequence has run. The salt spreader level is copied as a raw axis.
 */
using UnityEngine;

public class SnowPlowSimBabelControllerForRewired : ObrirexTruckBabelControllerForRewired
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("BladeUp", BabelInput.GetButtonValue(BabelSignal.UpBlade));
        rewiredController.SetButtonValue("BladeDown", BabelInput.GetButtonValue(BabelSignal.DownBlade));
        // Each blade has its own pair of turn signals, so the four elements are independent
        // buttons.
        rewiredController.SetButtonValue("TurnLeftBladeToTheLeft", BabelInput.GetButtonValue(BabelSignal.TurnLeftBladeToTheLeft));
        rewiredController.SetButtonValue("TurnLeftBladeToTheRight", BabelInput.GetButtonValue(BabelSignal.TurnLeftBladeToTheRight));
        rewiredController.SetButtonValue("TurnRightBladeToTheLeft", BabelInput.GetButtonValue(BabelSignal.TurnRightBladeToTheLeft));
        rewiredController.SetButtonValue("TurnRightBladeToTheRight", BabelInput.GetButtonValue(BabelSignal.TurnRightBladeToTheRight));
        rewiredController.SetButtonValue("BladeControl", BabelInput.GetButtonValue(BabelSignal.BladeControl));
        rewiredController.SetButtonValue("FloatingMode", BabelInput.GetButtonValue(BabelSignal.FloatingMode));
        rewiredController.SetButtonValue("SaltControl", BabelInput.GetButtonValue(BabelSignal.SaltControl));
        rewiredController.SetButtonValue("SnowplowRotaryLights", BabelInput.GetButtonValue(BabelSignal.SnowplowRotaryLights));
        rewiredController.SetButtonValue("SnowplowEmergencyLights", BabelInput.GetButtonValue(BabelSignal.SnowplowEmergencyLights));
        // The spreader level is passed through unchanged, with no rescaling.
        rewiredController.SetAxisValue("SaltSpreaderLevel", BabelInput.GetAxisValue(BabelSignal.SaltSpreaderLevel));
    }
}
