namespace RTG {
/// <summary>
/// X, Y and Z map to 0, 1 and 2 in that order.
/// </summary>
public enum Axis { X, Y, Z }

} // Namespace RTG
