namespace RTG {
/// <summary>
/// Invalid is zero, so an unassigned area type reads as Invalid.
/// </summary>
public enum BoxFaceAreaType {
    Invalid,
    Quad,
    Line
}

} // Namespace RTG
