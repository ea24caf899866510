// Stand-in for the deformable-surface asset (snow and mud that vehicles deform through a render texture): it keeps its switch and maps; nothing is deformed or drawn.
using UnityEngine;

public class DeformableSurface : MonoBehaviour
{
    public class SurfaceData
    {
        public TextureFormat MapsQuality = TextureFormat.RGBA32;
    }

    public bool DeformEnabled { get; set; } = true;
    public RenderTexture DeformRt { get; set; }
    public SurfaceData Data { get; } = new SurfaceData();

    // With no deformation, a point sits at the surface: no collision offset.
    public float GetCollisionOffset(Vector3 point) => 0f;

    public void FlattenOffsetMap(float value) { }
}
