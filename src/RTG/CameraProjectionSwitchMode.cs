namespace RTG {
/// <summary>
/// Transition is zero and therefore the default switch mode.
/// </summary>
public enum CameraProjectionSwitchMode { Transition, Instant }

} // Namespace RTG
