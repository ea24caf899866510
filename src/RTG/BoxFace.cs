namespace RTG {
/// <summary>
/// Values run from Front as 0 through Top as 5, in declaration order.
/// </summary>
public enum BoxFace {
    // Naming convention: [On-Screen-Orientation] or [Global-Fixed]
    Front, Back, Left, Right, Bottom, Top
}

} // Namespace RTG
