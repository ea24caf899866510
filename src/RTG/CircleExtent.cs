namespace RTG {
/// <summary>
/// Up, Right, Bottom and Left take values 0 to 3 in that order.
/// </summary>
public enum CircleExtent {
    Up, Right, Bottom, Left
}

} // Namespace RTG
