/*
 * Keeps the truck mapping but replaces its automatic-mode step. This step writes direction, manual
 * mode, parking handbrake and sequential gear buttons straight from their signals.
 */
using UnityEngine;

public class TorronixBabelControllerForRewired : ObrirexTruckBabelControllerForRewired
{
    protected override void SetAutomaticMode()
    {
        rewiredController.SetButtonValue("Drive", BabelInput.GetButtonValue(BabelSignal.Drive));
        rewiredController.SetButtonValue("Neutral", BabelInput.GetButtonValue(BabelSignal.Neutral));
        rewiredController.SetButtonValue("Reverse", BabelInput.GetButtonValue(BabelSignal.Reverse));
        rewiredController.SetButtonValue("Manual", BabelInput.GetButtonValue(BabelSignal.ManualAuto));
        // The HandBrake signal also drives a separate HandbrakeParking element, in addition to the
        // truck's HandBrake element.
        rewiredController.SetButtonValue("HandbrakeParking", BabelInput.GetButtonValue(BabelSignal.HandBrake));
        rewiredController.SetButtonValue("SecuencialGearUp", BabelInput.GetButtonValue(BabelSignal.GearIncrease));
        rewiredController.SetButtonValue("SecuencialGearDown", BabelInput.GetButtonValue(BabelSignal.GearDecrease));
    }
}
