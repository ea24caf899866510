namespace RTG {
/// <summary>
/// Standard is zero, so unset fields default to Standard.
/// </summary>
public enum CameraPanMode { Standard, Smooth }

} // Namespace RTG
