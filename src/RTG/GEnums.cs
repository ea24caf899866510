/*
 * Gizmo option enums: shapes for 2D and 3D caps, lines and planes, border and fill styles,
 * dimension, drag channel, transform pivot and scale modes. Each is a plain enum, so its first
 * member is the default value.
 */
namespace RTG {
public enum GizmoCap3DType {
    Cone, 
    Pyramid,
    Box,
    Sphere,
    TriangPrism
}

public enum GizmoLine3DType {
    Thin,
    Box,
    Cylinder
}

public enum GizmoPlane3DType {
    Quad,
    RATriangle,
    Circle
}

public enum GizmoCap2DType {
    Quad,
    Circle,
    Arrow
}

public enum GizmoLine2DType {
    Thin, 
    Box
}

public enum GizmoPlane2DType {
    Quad, 
    Circle, 
    Polygon
}

public enum GizmoPolygon2DBorderType {
    Thin, 
    Thick
}

/// <summary>
/// Thin is the only 2D circle border style.
/// </summary>
public enum GizmoCircle2DBorderType {
    Thin
}

public enum GizmoCircle3DBorderType {
    Thin,
    Torus,
    CylindricalTorus
}

public enum GizmoFillMode2D {
    Filled,
    Border,
    FilledAndBorder
}

public enum GizmoFillMode3D {
    Filled,
    Wire
}

public enum GizmoDimension {
    None,
    Dim2D,
    Dim3D
}

/// <summary>
/// None comes first and is the default; the other three name offset, rotation and scale.
/// </summary>
public enum GizmoDragChannel {
    None,
    Offset,
    Rotation,
    Scale
}

/// <summary>
/// Pivot choices run from a group's center through mesh and center pivots to custom pivots in world
/// or object-local space.
/// </summary>
public enum GizmoObjectTransformPivot {
    ObjectGroupCenter,
    ObjectMeshPivot,
    ObjectCenterPivot,
    CustomWorldPivot,
    CustomObjectLocalPivot
}

public enum GizmoDblAxisScaleMode {
    Independent,
    Proportional
}

public enum GizmoMultiAxisScaleMode {
    DoubleAxis,
    Uniform
}
}
