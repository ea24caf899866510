namespace RTG {
/// <summary>
/// Constant is zero, not Instant, so unset fields default to Constant.
/// </summary>
public enum CameraRotationSwitchMode { Constant, Smooth, Instant }

} // Namespace RTG
