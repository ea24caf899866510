using UnityEngine;

/// <summary>
/// Serializable so it can be edited in the inspector. Fields not set by a constructor keep these
/// defaults: Size 12, white at 0.95 alpha, Fade effect.
/// </summary>
[System.Serializable]
public class bl_MMItemInfo
{

    /// <summary>
    /// Position that this element will have in the map.
    /// </summary>
    public Vector3 Position;

    /// <summary>
    /// The transform target that this item will follow in the map.
    /// If this is null and Position no, so the item will not be instanced.
    /// </summary>
    public Transform Target;

    /// <summary>
    /// If this element can interactions whit the player like go to target position
    /// </summary>
    public bool Interactable;

    /// <summary>
    /// Image with the visual that this item will be represent 
    /// </summary>
    public Sprite Sprite;

    /// <summary>
    /// Check this if your item always will be in a same position.
    /// this help to optimize performance
    /// </summary>
    public bool IsStatic = false;

    /// <summary>
    /// Size/Scale that this element will have in the map.
    /// Note: Your UI pixel size * the value of this = Final size 
    /// </summary>
    public float Size = 12;

    /// <summary>
    /// Color that this element will have in the map.
    /// It not for all kind of elements, just for example for minimap now.
    /// </summary>
    public Color Color = new Color(1, 1, 1, 0.95f);

    /// <summary>
    /// The effect when this item was instantiate/spawn in the map
    /// </summary>
    public ItemEffect Effect = ItemEffect.Fade;

    /// <summary>
    /// Builds an item at a fixed position; Target stays null.
    /// </summary>
    public bl_MMItemInfo(Vector3 position)
    {
        this.Position = position;
    }

    /// <summary>
    /// Builds an item that follows target; Position keeps its zero default.
    /// </summary>
    public bl_MMItemInfo(Transform target)
    {
        this.Target = target;
    }
}
