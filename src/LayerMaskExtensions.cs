using UnityEngine;

/// <summary>
/// Layer mask helpers for the culling, perception and size checks.
/// </summary>
public static class LayerMaskExtensions
{
    /// <summary>
    /// True when the mask has the bit of the given layer set.
    /// </summary>
    public static bool IsLayerInLayerMask(this LayerMask layerMask, int layer)
    {
        return (layerMask.value & (1 << layer)) != 0;
    }

    /// <summary>
    /// A mask with every layer set.
    /// </summary>
    public static LayerMask Everything()
    {
        return ~0;
    }

    /// <summary>
    /// A mask with the layers of the given names set; unknown names add nothing.
    /// </summary>
    public static LayerMask NamesToMask(params string[] layerNames)
    {
        return LayerMask.GetMask(layerNames);
    }
}
