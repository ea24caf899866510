/*
 * Map quality levels carry explicit values 14, 15 and 16; two surface map kinds.
 */
namespace DeformableSurfaceExtensions {
    public enum MapQuality {
        High = 14, Medium = 15, Low = 16
    }
    public enum SurfaceMapType {
        Height, Offset
    }
}
