/*
 * Concrete bundle map that uses the plain MapElement as its entry type.
 */
namespace ResourceSystem.AssetBundleSystem
{
    public class AssetBundleMap : BaseAssetBundleMap<MapElement>
    {
    }
}
