/*
 * Pairs two depth-tracked collections: loaded objects keyed by asset name, and asset bundles keyed
 * by bundle name. Raising or lowering depth moves both together, so ClearFromCurrentDepth drops
 * entries at or deeper than the current level from both. Free empties both and resets their depth
 * to zero. Dispose also drops the collections, leaving the Cache unusable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem
{
    public class Cache
    {
        private CacheCollection<Object> objects;
        private CacheCollection<AssetBundle> assetBundles;

        public Cache()
        {
            objects = new CacheCollection<Object>();
            assetBundles = new CacheCollection<AssetBundle>();
        }

        public bool ContainsObject(string key)
        {
            return objects.ContainsKey(key);
        }

        public bool ContainsAssetBundle(string assetBundleName)
        {
            return assetBundles.ContainsKey(assetBundleName);
        }

        /// <summary>
        /// Both getters go through the collection indexer, which throws KeyNotFoundException for a
        /// missing key and counts each read, so callers check Contains first.
        /// </summary>
        public Object GetObject(string objectKey)
        {
            return objects[objectKey];
        }
        
        public AssetBundle GetAssetBundle(string assetBundleName)
        {
            return assetBundles[assetBundleName];
        }
        
        /// <summary>
        /// A name that is already present throws ArgumentException, because the collection ends in
        /// Dictionary.Add. A null bundle throws ArgumentNullException from CacheObject.
        /// </summary>
        public void AddAssetBundle(string assetBundleName, AssetBundle assetBundle)
        {
            assetBundles.Add(assetBundleName, assetBundle);
        }
        
        public void RemoveAssetBundle(string assetBundleName)
        {
            assetBundles.Remove(assetBundleName);
        }

        public void AddObject(string objectKey, Object obj)
        {
            objects.Add(objectKey, obj);
        }
        
        /// <summary>
        /// These enumerations are lazy views over the live collection and do not raise retrieval
        /// counts.
        /// </summary>
        public IEnumerable<AssetBundle> AssetBundles()
        {
            return assetBundles.Values;
        }

        public IEnumerable<AssetBundle> AssetBundlesFromCurrentDepth()
        {
            return assetBundles.ValuesFromCurrentDepth;
        }
        
        public IEnumerable<KeyValuePair<string,AssetBundle>> AssetBundlesWithKey()
        {
            return assetBundles.GetEnumerable();
        }

        public void IncreaseDepth()
        {
            objects.IncreaseDepth();
            assetBundles.IncreaseDepth();
        }
        
        public void DecreaseDepth()
        {
            objects.DecreaseDepth();
            assetBundles.DecreaseDepth();
        }

        public void ClearObjects()
        {
            objects.Clear();
        }
        
        public void ClearAssetBundles()
        {
            assetBundles.Clear();
        }

        /// <summary>
        /// Only the entries are removed here. Unloading the bundles themselves is left to the
        /// caller, as LoadManager does before calling this.
        /// </summary>
        public void ClearFromCurrentDepth()
        {
            objects.ClearFromCurrentDepth();
            assetBundles.ClearFromCurrentDepth();
        }

        public void Free()
        {
            ClearObjects();
            ClearAssetBundles();
        }

        public void Dispose()
        {
            Free();
            objects = null;
            assetBundles = null;
        }
    }
}
