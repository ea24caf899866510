namespace RTG {
/// <summary>
/// Instant is zero and the default for an unset focus mode.
/// </summary>
public enum CameraFocusMode { Instant, Constant, Smooth }

} // Namespace RTG
