/*
 * Loads scenes and assets out of asset bundles and caches every bundle and asset it loads. Each
 * bundle load first remaps the name through the variant manager and returns null if no variant is
 * available. It then reuses a cached bundle, or loads it from disk through the raw loader and
 * caches it. Scene and asset requests ask the bundle map for the containing bundle and load it
 * with the manifest's dependencies when useDependencies is on. Init must run first because it
 * creates the cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    public class LoadManager : MonoBehaviour, ILoadManager, IManager
    {
        [SerializeField]
        private bool useDependencies = true;

        private Cache cache;

        [Inject]
        private IVariantManager variantManager;
        [Inject]
        private IAssetBundleLoaderRaw rawLoader;
        [Inject]
        private IManifestManager manifestManager;
        [Inject]
        private IAssetBundleMap assetBundleMap;

        public void Init()
        {
            cache = new Cache();
        }

        public void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadBundleThatContainsScene(sceneName);
            
            // The bundle is loaded before SceneManager is called, because Unity can only find a
            // bundled scene once its bundle is loaded.
            SceneManager.LoadScene(sceneName, mode);
        }

        public IEnumerator LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadBundleThatContainsScene(sceneName);

            var asyncLoad = SceneManager.LoadSceneAsync(sceneName, mode);

            // Polling isDone once per frame keeps the coroutine running until the scene has
            // finished loading.
            while (!asyncLoad.isDone)
            {
                yield return null;
            }
        }

        public void LoadBundleThatContainsScene(string assetName)
        {
            string bundleName = assetBundleMap.GetBundleContainingScene(assetName);

            LoadBundleAndDependencies(bundleName);
        }

        public void UnloadBundleThatContainsScene(string sceneName)
        {
            // Only the bundle itself is unloaded. Its dependencies stay loaded and cached.
            string bundleName = assetBundleMap.GetBundleContainingScene(sceneName);

            UnloadBundle(bundleName);
        }

        public void LoadAllScenesFromBundle(string bundleName)
        {
            var bundle = LoadBundleAndDependencies(bundleName);

            var scenes = bundle.GetAllScenePaths();

            // Each scene path is loaded additively and synchronously, in the order the bundle
            // reports them.
            foreach (var scene in scenes)
                SceneManager.LoadScene(scene, LoadSceneMode.Additive);
        }

        public Object[] LoadAllObjectsFromBundle(string bundleName)
        {
            var bundle = LoadBundleAndDependencies(bundleName);

            return bundle.LoadAllAssets();
        }

        public AssetBundle LoadBundleAndDependencies(string bundleName)
        {
            AssetBundle bundle = LoadAssetBundle(bundleName);

            if (bundle == null)
            {
                Debug.LogError($"No se ha encontrado el bundle {bundleName} con ninguna variante disponible");
                return null;
            }

            // Dependency results are discarded, so a missing dependency does not stop the main
            // bundle from being returned. GetAllDependencies includes indirect dependencies, so no
            // recursion is needed, and each dependency goes through the same remap and cache.
            if (useDependencies)
            {
                var dependencies = manifestManager.GetAllDependencies(bundleName);

                foreach (var dependency in dependencies)
                    LoadAssetBundle(dependency);
            }

            return bundle;
        }

        private AssetBundle LoadAssetBundle(string bundleName)
        {
            // The remapped name is the cache key, so requests that remap to the same variant share
            // one bundle.
            bundleName = variantManager.RemapVariantName(bundleName);
            if (!variantManager.HasVariantAvailable(bundleName))
            {
                return null;
            }
            
            if (cache.ContainsAssetBundle(bundleName))
            {
                return cache.GetAssetBundle(bundleName);
            }

            var bundle = rawLoader.Load(bundleName);

            // A failed disk load is not cached, so the next request for the same name tries the
            // file again.
            if (bundle == null)
                return null;

            cache.AddAssetBundle(bundleName, bundle);

            return bundle;
        }

        private void UnloadBundle(string bundleName)
        {
            if (cache.ContainsAssetBundle(bundleName))
            {
                var bundle = cache.GetAssetBundle(bundleName);

                // Unload(true) also destroys assets loaded from this bundle. Their entries stay in
                // the object cache as destroyed objects that compare equal to null.
                bundle.Unload(true);

                cache.RemoveAssetBundle(bundleName);
            }
        }

        public void UnloadAllFromCurrentDepth()
        {
            // Bundles at or deeper than the current depth are unloaded before their entries are
            // removed. Objects at that depth are dropped too, and shallower entries stay.
            foreach (var bundle in cache.AssetBundlesFromCurrentDepth())
                bundle.Unload(true);

            cache.ClearFromCurrentDepth();
        }

        public IEnumerable<AssetBundle> GetLoadedAssetBundles()
        {
            return cache.AssetBundles();
        }

        public T LoadAsset<T>(string assetName) where T : UnityEngine.Object
        {
            // The cast throws InvalidCastException when the asset is of another type. A null
            // result casts to null.
            return (T) LoadAsset(assetName);
        }

        private UnityEngine.Object LoadAsset(string assetName)
        {
            if (cache.ContainsObject(assetName))
            {
                var cached = cache.GetObject(assetName);
                // An entry whose object was destroyed by a bundle unload is reloaded below.
                if (cached != null)
                    return cached;
            }

            var bundleName = assetBundleMap.GetBundleContainingAsset(assetName);

            // The map's empty result is treated as not found, and null is returned without loading
            // any bundle.
            if (bundleName == string.Empty)
            {
                return null;
            }

            var bundle = LoadBundleAndDependencies(bundleName);
            var obj = bundle.LoadAsset(assetName);

            // A key still held by a destroyed object is not added again, because
            // CacheCollection.Add would throw on the duplicate. Such an asset is reloaded from its
            // bundle on each request.
            if (obj != null && !cache.ContainsObject(assetName))
                cache.AddObject(assetName, obj);

            return obj;
        }

        public void IncreaseCacheDepth()
        {
            cache.IncreaseDepth();
        }

        public void DecreaseCacheDepth()
        {
            cache.DecreaseDepth();
        }

        public void Dispose()
        {
            // Bundles at the current depth are unloaded before the cache is dropped. At depth zero
            // that is every cached bundle, since no entry has a negative depth.
            UnloadAllFromCurrentDepth();
            cache.Dispose();
        }

    }
}
