/*
 * Asset map whose elements also record whether they are networked prefabs, and which lists the
 * full paths of those prefabs.
 */
using System.Linq;
using ResourceSystem.AssetBundleSystem;
using TellaDor.Services.Registry;
using UnityEngine;


namespace ResourceSystem.AssetBundleSystem.Tellador {
    public class NetAssetBundleMap : BaseAssetBundleMap<NetMapElement> {
        public string[] GetFullPathAllNetObjects() {
            // Works on the variant-filtered map, so only prefabs from active variants are
            // returned.
            var filtered = Filter((element) => element.isNetPrefab);
            var paths = filtered.Select((element) => element.fullPath);
            return paths.ToArray();

        }


    }
}
