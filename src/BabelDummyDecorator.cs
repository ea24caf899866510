using UnityEngine;

/// <summary>
/// Adds a constant DPadUp press on top of whatever the decorated controller reports.
/// </summary>
public class BabelDummyDecorator : CustomControllerDecorator
{
    public override void GetInputsFromHardware()
    {
		base.GetInputsFromHardware();
        // Runs after the base read so the forced press overrides the hardware value for this
        // frame.
        rewiredController.SetButtonValue("DPadUp", true);
	}
}
