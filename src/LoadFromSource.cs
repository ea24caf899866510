/// <summary>
/// Where a scene or asset is loaded from: an asset bundle, or a prefab / scene built into the
/// player.
/// </summary>
public enum LoadFromSource
{
    Bundle,
    Prefab
}
