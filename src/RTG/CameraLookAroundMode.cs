namespace RTG {
/// <summary>
/// Standard is zero, so unset fields default to Standard.
/// </summary>
public enum CameraLookAroundMode { Standard, Smooth }

} // Namespace RTG
