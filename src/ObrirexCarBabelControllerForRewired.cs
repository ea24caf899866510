/*
 * Maps the car rig onto the Rewired controller. It runs the base mapping, copies the lights,
 * wipers, keys, brakes, transmission switches and driving-aid switches, and sends brake and
 * throttle as raw axes. It then runs the virtual wheel, gear and camera steps, which derived
 * classes can change.
 */
using UnityEngine;

public class ObrirexCarBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{

    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("FrontFogLights", BabelInput.GetButtonValue(BabelSignal.FrontFogLights));
        rewiredController.SetButtonValue("BackFogLights", BabelInput.GetButtonValue(BabelSignal.BackFogLights));
        
        //wipers
        rewiredController.SetButtonValue("Wiper1", BabelInput.GetButtonValue(BabelSignal.Wiper1));
        rewiredController.SetButtonValue("Wiper2", BabelInput.GetButtonValue(BabelSignal.Wiper2));
        rewiredController.SetButtonValue("Wiper3", BabelInput.GetButtonValue(BabelSignal.Wiper3));
        
        rewiredController.SetButtonValue("Water", BabelInput.GetButtonValue(BabelSignal.Water));
        rewiredController.SetButtonValue("Key1", BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key2", BabelInput.GetButtonValue(BabelSignal.Key2));
        rewiredController.SetButtonValue("HandBrake", BabelInput.GetButtonValue(BabelSignal.HandBrake));
        rewiredController.SetButtonValue("Belt", BabelInput.GetButtonValue(BabelSignal.Belt));
        rewiredController.SetButtonValue("Transmission1", BabelInput.GetButtonValue(BabelSignal.Transmission1));
        rewiredController.SetButtonValue("Transmission2", BabelInput.GetButtonValue(BabelSignal.Transmission2));
        rewiredController.SetButtonValue("DifferentialLock", BabelInput.GetButtonValue(BabelSignal.DifferentialLock));
        // The RotaryLights element is driven from the SnowplowRotaryLights signal.
        rewiredController.SetButtonValue("RotaryLights", BabelInput.GetButtonValue(BabelSignal.SnowplowRotaryLights));
        rewiredController.SetButtonValue("ABS", BabelInput.GetButtonValue(BabelSignal.ABS));
        rewiredController.SetButtonValue("ASR", BabelInput.GetButtonValue(BabelSignal.ASR));
        rewiredController.SetButtonValue("ESP", BabelInput.GetButtonValue(BabelSignal.ESP));
        // Brake and throttle are copied as they arrive, without the rescaling used for the wheel.
        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        rewiredController.SetButtonValue("PoliceSiren", BabelInput.GetButtonValue(BabelSignal.PoliceSiren));


        // The overridable steps run after the direct copies, so any element they write ends the
        // update with their value.
        ScaleWheelValue();
        SetSecuencialGears();
        SetAutomaticMode();
        RemapGearAxisToButtons();
        CameraButtons();
    }
}
