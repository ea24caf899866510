namespace RTG {
/// <summary>
/// Standard is zero, the default for an unset zoom mode.
/// </summary>
public enum CameraZoomMode { Standard, Smooth }

} // Namespace RTG
