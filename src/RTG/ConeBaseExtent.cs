namespace RTG {
/// <summary>
/// Same order as CylinderExtent, so matching names share values 0 to 3.
/// </summary>
public enum ConeBaseExtent {
    Right, Back, Left, Forward
}

} // Namespace RTG
