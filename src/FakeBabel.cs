/*
 * Controller registered under the tag "Babel" that, on each input update, presses every listed
 * button and drives the Brake, Throttle, Clutch, Gear and Wheel axes to 1.0 without reading any
 * hardware.
 */
using Zenject;

public class FakeBabel : CustomControllerForRewired {

    public override string GetControllerName() {
        return "Babel";
    }

    /// <summary>
    /// Each update writes the same constants, so anything bound to these element names sees them
    /// held continuously. The list includes names such as DPadCenterLeft, FrontFogLights and Water
    /// that the other Babel controllers here do not write.
    /// </summary>
    public override void GetInputsFromHardware() {
        rewiredController.SetButtonValue("LeftBlinker", true);
        rewiredController.SetButtonValue("RightBlinker", true);

        rewiredController.SetButtonValue("DPadDown", true);
        rewiredController.SetButtonValue("DPadUp", true);
        rewiredController.SetButtonValue("DPadRight", true);
        rewiredController.SetButtonValue("DPadLeft", true);
        rewiredController.SetButtonValue("DPadCenter", true);
        rewiredController.SetButtonValue("DPadCenterLeft", true);
        rewiredController.SetButtonValue("DPadCenterRight", true);
        rewiredController.SetButtonValue("Claxon", true);
        rewiredController.SetButtonValue("PositionLights", true);
        rewiredController.SetButtonValue("BeamLights", true);
        rewiredController.SetButtonValue("FullBeamLights", true);
        rewiredController.SetButtonValue("FrontFogLights", true);
        rewiredController.SetButtonValue("BackFogLights", true);

        rewiredController.SetButtonValue("Wiper1", true);
        rewiredController.SetButtonValue("Wiper2", true);
        rewiredController.SetButtonValue("Wiper3", true);
        rewiredController.SetButtonValue("Water", true);
        rewiredController.SetButtonValue("Key1", true);
        rewiredController.SetButtonValue("Key2", true);
        rewiredController.SetButtonValue("Warning", true);
        rewiredController.SetButtonValue("HandBrake", true);
        rewiredController.SetButtonValue("Belt", true);

        rewiredController.SetAxisValue("Brake", 1.0f);
        rewiredController.SetAxisValue("Throttle", 1.0f);
        rewiredController.SetAxisValue("Clutch", 1.0f);
        rewiredController.SetAxisValue("Gear", 1.0f);
        rewiredController.SetAxisValue("Wheel", 1.0f);
    }
}
