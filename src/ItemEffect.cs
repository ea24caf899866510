/// <summary>
/// The effect a minimap item shows when it is spawned on the map (see bl_MMItemInfo.Effect).
/// </summary>
public enum ItemEffect
{
    Fade
}
