namespace RTG {
/// <summary>
/// Standard is zero, so unset fields default to Standard.
/// </summary>
public enum CameraOrbitMode { Standard, Smooth }

} // Namespace RTG
