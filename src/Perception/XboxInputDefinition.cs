/// <summary>
/// The buttons of an Xbox pad by their XInput order, used as input action ids by debug tools.
/// </summary>
public static class XboxInputDefinition
{
    public enum XboxButton
    {
        A,
        B,
        X,
        Y,
        LeftBumper,
        RightBumper,
        Back,
        Start,
        LeftStick,
        RightStick
    }
}
