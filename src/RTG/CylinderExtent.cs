namespace RTG {
/// <summary>
/// Kept in ConeBaseExtent's order; reordering either one makes equal names differ in value.
/// </summary>
public enum CylinderExtent {
    Right, Back, Left, Forward
}

} // Namespace RTG
