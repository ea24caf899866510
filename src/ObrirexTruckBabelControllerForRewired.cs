/*
 * Maps truck hardware onto the Rewired controller. It runs the base mapping, copies the truck's
 * switches, doors and three pedal axes, and then calls a fixed sequence of steps: retarder, wheel,
 * sequential gears, automatic mode, multifunction lever, gear remapping and camera buttons. Most
 * of these steps are virtual, so a subclass changes one by overriding it, while the order stays
 * the same.
 */
using UnityEngine;

/// <summary>
/// Truck mapping shared by the machinery, snowplow and Torronix rigs, which override its virtual
/// steps.
/// </summary>
public class ObrirexTruckBabelControllerForRewired : AbstractBabelControllerForRewiredBase
{
    public override void GetInputsFromHardware()
    {
        base.GetInputsFromHardware();

        rewiredController.SetButtonValue("FrontFogLights",          BabelInput.GetButtonValue(BabelSignal.FrontFogLights));
        rewiredController.SetButtonValue("BackFogLights", BabelInput.GetButtonValue(BabelSignal.BackFogLights));
        
        //wipers
        rewiredController.SetButtonValue("Wiper1",          BabelInput.GetButtonValue(BabelSignal.Wiper1));
        rewiredController.SetButtonValue("Wiper2",          BabelInput.GetButtonValue(BabelSignal.Wiper2));
        rewiredController.SetButtonValue("Wiper3",          BabelInput.GetButtonValue(BabelSignal.Wiper3));
        
        rewiredController.SetButtonValue("Water",          BabelInput.GetButtonValue(BabelSignal.Water));
        rewiredController.SetButtonValue("Key1",          BabelInput.GetButtonValue(BabelSignal.Key1));
        rewiredController.SetButtonValue("Key2",          BabelInput.GetButtonValue(BabelSignal.Key2));
        rewiredController.SetButtonValue("HandBrake",          BabelInput.GetButtonValue(BabelSignal.HandBrake));
        rewiredController.SetButtonValue("Belt",          BabelInput.GetButtonValue(BabelSignal.Belt));
        // The door signals are numbered, and the elements are named: OpenDoor1 drives MainDoor and
        // OpenDoor2 drives SecondaryDoors.
        rewiredController.SetButtonValue("MainDoor",          BabelInput.GetButtonValue(BabelSignal.OpenDoor1));
        rewiredController.SetButtonValue("SecondaryDoors",          BabelInput.GetButtonValue(BabelSignal.OpenDoor2));
        rewiredController.SetButtonValue("DifferentialLock",          BabelInput.GetButtonValue(BabelSignal.DifferentialLock));
        rewiredController.SetButtonValue("ABS",          BabelInput.GetButtonValue(BabelSignal.ABS));
        rewiredController.SetButtonValue("ASR",          BabelInput.GetButtonValue(BabelSignal.ASR));
        rewiredController.SetButtonValue("ESP",          BabelInput.GetButtonValue(BabelSignal.ESP));
        rewiredController.SetAxisValue("Brake", BabelInput.GetAxisValue(BabelSignal.Brake));
        // TrailerBrake is a separate axis, copied without rescaling like Brake and Throttle.
        rewiredController.SetAxisValue("TrailerBrake", BabelInput.GetAxisValue(BabelSignal.TrailerBrake));
        rewiredController.SetAxisValue("Throttle", BabelInput.GetAxisValue(BabelSignal.Throttle));
        rewiredController.SetButtonValue("Transmission1",          BabelInput.GetButtonValue(BabelSignal.Transmission1));
        rewiredController.SetButtonValue("Transmission2",          BabelInput.GetButtonValue(BabelSignal.Transmission2));
        // The retarder decoding is virtual; the machinery rig replaces it with its own scheme.
        SetRetarder();

        ScaleWheelValue();
        SetSecuencialGears();
        SetAutomaticMode();
        SetMultifunctionLever();
        RemapGearAxisToButtons();
        CameraButtons();
    }

    /// <summary>
    /// Treats the five retarder signals as cumulative levels. RetarderN is true only when exactly
    /// the first N signals are on and the rest are off. For example, Retarder1 and Retarder2 on
    /// gives only Retarder2. Retarder2 on with Retarder1 off matches no pattern, so all six
    /// elements are false.
    /// </summary>
    protected virtual void SetRetarder()
    {
        rewiredController.SetButtonValue("Retarder0", RetarderAcomplish(false, false, false, false, false));
        rewiredController.SetButtonValue("Retarder1", RetarderAcomplish(true, false, false, false, false));
        rewiredController.SetButtonValue("Retarder2", RetarderAcomplish(true, true, false, false, false));
        rewiredController.SetButtonValue("Retarder3", RetarderAcomplish(true, true, true, false, false));
        rewiredController.SetButtonValue("Retarder4", RetarderAcomplish(true, true, true, true, false));
        rewiredController.SetButtonValue("Retarder5", RetarderAcomplish(true, true, true, true, true));
    }

    /// <summary>
    /// Every one of the five signals must equal its expected value, so one signal out of place
    /// rejects the pattern.
    /// </summary>
    private bool RetarderAcomplish(bool ret1, bool ret2, bool ret3, bool ret4, bool ret5)
    {
        return BabelInput.GetButtonValue(BabelSignal.Retarder1) == ret1 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder2) == ret2 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder3) == ret3 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder4) == ret4 &&
               BabelInput.GetButtonValue(BabelSignal.Retarder5) == ret5;
    }

    private void SetMultifunctionLever()
    {
        SetButton("MultifunctionLeverBack", BabelSignal.MultifunctionLeverBack);
        SetButton("MultifunctionLeverFront", BabelSignal.MultifunctionLeverFront);
        SetButton("MultifunctionLeverUp", BabelSignal.MultifunctionLeverUp);
        SetButton("MultifunctionLeverButton", BabelSignal.MultifunctionLeverButton);
        SetButton("MultifunctionLeverRotUp", BabelSignal.MultifunctionLeverRotUp);
        SetButton("MultifunctionLeverRotDown", BabelSignal.MultifunctionLeverRotDown);
        SetButton("MultifunctionLeverRotButton", BabelSignal.MultifunctionLeverRotButton);
    }
}
