using UnityEngine;

public static class CameraUtils
{
    /// <summary>
    /// Copies only the culling mask, clip planes and occlusion culling; projection, field of view
    /// and transform are left unchanged.
    /// </summary>
    public static void CopyValuesFrom(this Camera me, Camera other)
    {
        me.cullingMask = other.cullingMask;
        me.farClipPlane = other.farClipPlane;
        me.nearClipPlane = other.nearClipPlane;
        me.useOcclusionCulling = other.useOcclusionCulling;
    }
}
