using System;

namespace RTG {

/// <summary>
/// Front corners take values 0 to 3 and back corners 4 to 7.
/// </summary>
public enum BoxCorner {
    // Naming convention: [On-Screen-Orientation] + [Right-To-Left-Index]
    FrontTopLeft,
    FrontTopRight,
    FrontBottomRight,
    FrontBottomLeft,
    BackTopLeft,
    BackTopRight,
    BackBottomRight,
    BackBottomLeft
}

} // Namespace RTG
