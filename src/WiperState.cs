/// <summary>
/// Status of the wiper.
/// STOP: OFF.
/// FOWARD: WIPING.
/// Reverse: WIPING TO THE OTHER SIDE.
/// </summary>
public enum WiperState {
    /// <summary>
    /// STOP is the zero value, so a default WiperState means off.
    /// </summary>
    STOP,
    FORWARD,
    REVERSE
}
