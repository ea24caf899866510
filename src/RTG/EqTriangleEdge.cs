namespace RTG {
/// <summary>
/// Each edge is named by its two end points from EqTrianglePoint.
/// </summary>
public enum EqTriangleEdge {
    LeftTop, TopRight, RightLeft
}

} // Namespace RTG
