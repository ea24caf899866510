/*
 * Converts the machinery rig's hardware signals into values on the Rewired custom controller. It
 * runs the whole truck mapping first and then writes its own elements, so any element name set
 * here again, such as Wiper2, ends the update with this class's value. The base truck sequence
 * calls SetRetarder, SetSecuencialGears, SetAutomaticMode and RemapGearAxisToButtons virtually.
 * This class replaces the retarder step with a three-position decoding and turns the three gear
 * steps into no-ops. After that it adds stick axes, track axes and the bucket dump logic.
 */
using UnityEngine;

public class MachinarySimBabelControllerForRewired : ObrirexTruckBabelControllerForRewired
{
    public override void GetInputsFromHardware()
    {
        // Must run first, because the writes below are meant to replace truck values for element
        // names the two mappings share.
        base.GetInputsFromHardware();
        // The two gear signals act as a three-position selector: ReverseGear gives Gear2,
        // ForwardGear gives Gear4, and neither gives Gear3. For example, with only ForwardGear
        // held, Gear4 and Drive are true and Gear2 and Gear3 are false.
        rewiredController.SetButtonValue("Gear2", BabelInput.GetButtonValue(BabelSignal.ReverseGear));
        rewiredController.SetButtonValue("Gear3", !BabelInput.GetButtonValue(BabelSignal.ReverseGear) && !BabelInput.GetButtonValue(BabelSignal.ForwardGear));
        rewiredController.SetButtonValue("Gear4", BabelInput.GetButtonValue(BabelSignal.ForwardGear));
        // Any of the three horn signals sounds the single Claxon element.
        rewiredController.SetButtonValue("Claxon",  BabelInput.GetButtonValue(BabelSignal.Claxon1) || BabelInput.GetButtonValue(BabelSignal.Claxon2) || BabelInput.GetButtonValue(BabelSignal.Claxon3));
        rewiredController.SetButtonValue("Drive", BabelInput.GetButtonValue(BabelSignal.ForwardGear));
        rewiredController.SetButtonValue("Wiper2",            BabelInput.GetButtonValue(BabelSignal.Wiper));
        rewiredController.SetButtonValue("LoadingBrake", BabelInput.GetButtonValue(BabelSignal.LoadBrake));
        // The signal is inverted, so the speed limiter stays enabled except while the disabler
        // signal is on.
        rewiredController.SetButtonValue("EnableSafetySpeedLimiter", !BabelInput.GetButtonValue(BabelSignal.SpeedLimiterDisabler));
        rewiredController.SetButtonValue("CruiseMode", BabelInput.GetButtonValue(BabelSignal.CruiseMode));
        rewiredController.SetButtonValue("RetarderMode", BabelInput.GetButtonValue(BabelSignal.RetarderMode));
        rewiredController.SetButtonValue("SetSpeed&SpeedDown", BabelInput.GetButtonValue(BabelSignal.SetOrSpeedDown));
        rewiredController.SetButtonValue("SpeedUp", BabelInput.GetButtonValue(BabelSignal.SpeedUp));


        SetButton("SideshiftMQLeft",         BabelSignal.SideshiftLeft);
        SetButton("SideshiftMQRight",        BabelSignal.SideshiftRight);
        // The four stabilizer signals are sent as buttons here and are combined again into the
        // small-stick axes by SetSmallSticks.
        SetButton("StabilizerLeftUp",        BabelSignal.StabilizerLeftUp);
        SetButton("StabilizerLeftDown",      BabelSignal.StabilizerLeftDown);
        SetButton("StabilizerRightUp",       BabelSignal.StabilizerRightUp);
        SetButton("StabilizerRightDown",     BabelSignal.StabilizerRightDown);
        SetButton("BackhoeMode",             BabelSignal.BackhoeMode);
        SetButton("WorkLights",              BabelSignal.FrontWorkLights);
        SetButton("RabbitTurtleMode",        BabelSignal.RabbitMode);
        SetButton("BucketLocked",            BabelSignal.BucketLocked);
        SetButton("SnowplowRotaryLights",    BabelSignal.RotaryLights);

        // The retarder pedal element is driven from the Clutch signal.
        SetAxis("RetarderPedal", BabelSignal.Clutch);

        SetAxis("Left Stick X",  BabelSignal.LeftStickX, 0f, 1f, -1f, 1f);
        SetAxis("Left Stick Y",  BabelSignal.LeftStickY, 0f, 1f, -1f, 1f);
        SetAxis("Right Stick X", BabelSignal.RightStickX, 0f, 1f, -1f, 1f);
        SetAxis("Right Stick Y", BabelSignal.RightStickY, 0f, 1f, -1f, 1f);
        // The hand accelerator is copied without rescaling, unlike the stick axes above it.
        rewiredController.SetAxisValue("HandAccelerator", BabelInput.GetAxisValue(BabelSignal.HandAccelerator));        
        SetSmallSticks();
        SetButton("LeftStickLeftButton", BabelSignal.LeftStickLeftButton);
        SetButton("LeftStickRightButton", BabelSignal.LeftStickRightButton);
        SetButton("LeftStickBackButton", BabelSignal.LeftStickBackButton);

        ScaleAxis();
        SetButtonBucketBehaviour();
    }


    /// <summary>
    /// Each stabilizer side becomes one axis: the Down signal is passed as the negative button and
    /// the Up signal as the positive one.
    /// </summary>
    private void SetSmallSticks()
    {
        SetSmallStick("Left Small Stick X", BabelSignal.StabilizerLeftDown, BabelSignal.StabilizerLeftUp);
        SetSmallStick("Right Small Stick X", BabelSignal.StabilizerRightDown, BabelSignal.StabilizerRightUp);
    }

    private void SetSmallStick(string axisName, BabelSignal negativeButton, BabelSignal positiveButton)
    {
        float newValue = TransformTwoButtonsToOneAxis(negativeButton, positiveButton);
        rewiredController.SetAxisValue(axisName, newValue);
    }

    /// <summary>
    /// Each track signal is passed to MathUtils.Scale with a 0..1 source range and a -1..1 target
    /// range before it is written.
    /// </summary>
    private void ScaleAxis()
    {
        var leftTracksValue = BabelInput.GetAxisValue(BabelSignal.LeftTrack);
        leftTracksValue     = MathUtils.Scale(leftTracksValue, 0, 1, -1, 1);
        rewiredController.SetAxisValue("TracksLeft", leftTracksValue);

        var rightTracksValue = BabelInput.GetAxisValue(BabelSignal.RightTrack);
        rightTracksValue     = MathUtils.Scale(rightTracksValue, 0, 1, -1, 1);
        rewiredController.SetAxisValue("TracksRight", rightTracksValue);
    }

    /// <summary>
    /// Resolves the bucket into one Dump axis with a fixed priority: BucketUp gives 1, then
    /// BucketDown gives -1, then FloatingDump gives -1 plus EnableFloatingDump.
    /// </summary>
    private void SetButtonBucketBehaviour()
    {
        // The flag is cleared on every update, so it is true only in an update where the floating
        // branch runs. For example, with BucketDown and FloatingDump both held, Dump is -1 and
        // EnableFloatingDump stays false.
        rewiredController.SetButtonValue("EnableFloatingDump", false);

        if (BabelInput.GetButtonValue(BabelSignal.BucketUp))
        {
            rewiredController.SetAxisValue("Dump", 1);            
            return;
        }

        if (BabelInput.GetButtonValue(BabelSignal.BucketDown))
        {
            rewiredController.SetAxisValue("Dump", -1);            
            return;
        }

        if (BabelInput.GetButtonValue(BabelSignal.FloatingDump))
        {
            rewiredController.SetAxisValue("Dump", -1);
            rewiredController.SetButtonValue("EnableFloatingDump", true);
            return;
        }

        // This is reached only when none of the three bucket signals is held, and it returns Dump
        // to 0.
        if (!BabelInput.GetButtonValue(BabelSignal.BucketUp) && !BabelInput.GetButtonValue(BabelSignal.BucketDown))
            rewiredController.SetAxisValue("Dump", 0);
    }


    /// <summary>
    /// Replaces the truck's five-level decoding with three exclusive positions. Retarder1 is the
    /// default, true whenever none of Retarder0, Retarder2 or Retarder3 is held. For example, with
    /// Retarder2 held, only Retarder2 is true.
    /// </summary>
    protected override void SetRetarder()
    {
        rewiredController.SetButtonValue("Retarder0", BabelInput.GetButtonValue(BabelSignal.Retarder0));
        rewiredController.SetButtonValue("Retarder1", !BabelInput.GetButtonValue(BabelSignal.Retarder0) &&
                                                      !BabelInput.GetButtonValue(BabelSignal.Retarder2) &&
                                                      !BabelInput.GetButtonValue(BabelSignal.Retarder3));
        rewiredController.SetButtonValue("Retarder2", BabelInput.GetButtonValue(BabelSignal.Retarder2));
        rewiredController.SetButtonValue("Retarder3", BabelInput.GetButtonValue(BabelSignal.Retarder3));
    }

    /// <summary>
    /// These three empty overrides make the truck sequence skip gear-axis remapping, automatic mode
    /// and sequential gears for this rig.
    /// </summary>
    protected override void RemapGearAxisToButtons()
    {
    }

    protected override void SetAutomaticMode()
    {
    }

    protected override void SetSecuencialGears()
    {
    }
}
