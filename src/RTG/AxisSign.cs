namespace RTG {
/// <summary>
/// Positive is zero and the default for an unset sign.
/// </summary>
public enum AxisSign { Positive, Negative }

} // Namespace RTG
