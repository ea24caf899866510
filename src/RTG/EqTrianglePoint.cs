namespace RTG {
/// <summary>
/// Left, Top and Right take values 0, 1 and 2.
/// </summary>
public enum EqTrianglePoint {
    Left, Top, Right
}

} // Namespace RTG
