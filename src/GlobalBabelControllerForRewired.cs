/*
 * Extends the ObrirexTruck Babel controller's automatic-mode handling. After the base
 * SetAutomaticMode runs, it writes the drive, reducer, neutral, reverse, parking-handbrake and
 * auto/manual buttons from the Global signals. These writes replace any values the base set for
 * the same names in that call.
 */
using UnityEngine;

public class GlobalBabelControllerForRewired : ObrirexTruckBabelControllerForRewired {
    
    protected override void SetAutomaticMode() {
        base.SetAutomaticMode();

        rewiredController.SetButtonValue("DriveReducer", BabelInput.GetButtonValue(BabelSignal.GlobalDReducer));
        rewiredController.SetButtonValue("Drive", BabelInput.GetButtonValue(BabelSignal.GlobalD));
        rewiredController.SetButtonValue("Neutral", BabelInput.GetButtonValue(BabelSignal.GlobalN));
        rewiredController.SetButtonValue("Reverse", BabelInput.GetButtonValue(BabelSignal.GlobalR));
        rewiredController.SetButtonValue("ReverseReducer", BabelInput.GetButtonValue(BabelSignal.GlobalRReducer));
        rewiredController.SetButtonValue("HandbrakeParking", BabelInput.GetButtonValue(BabelSignal.HandBrake));
        rewiredController.SetButtonValue("AutoManual", BabelInput.GetButtonValue(BabelSignal.AutoManual));
    }
}
