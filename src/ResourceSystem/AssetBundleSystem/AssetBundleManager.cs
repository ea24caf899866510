/*
 * Facade that forwards scene, bundle and asset requests to the injected load manager, and
 * scene-name queries to the asset bundle map. Initialize and Dispose call Init and Dispose on
 * every injected IManager in list order. LoadManager implements both interfaces and creates its
 * cache only in Init, so loads through it need Initialize to run first. The cache-depth calls let
 * a caller mark a level so that a later UnloadAllFromCurrentDepth releases only what was cached at
 * or above it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    public class AssetBundleManager : MonoBehaviour, IResourceManager
    {
        [Inject]
        private ILoadManager loadManager;
        
        [Inject]
        private IAssetBundleMap mapManager; 

        [Inject]
        private List<IManager> managers;

        public void Initialize()
        {
            foreach(var manager in managers)
                manager.Init();
        }
        
        public void LoadScene(string sceneName, LoadSceneMode mode)
        {
            loadManager.LoadScene(sceneName, mode);
        }

        /// <summary>
        /// Yielding the inner enumerator lets a coroutine started on this method step through the
        /// load manager's wait loop until the scene is done.
        /// </summary>
        public IEnumerator LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {   
            yield return loadManager.LoadSceneAsync(sceneName, mode);
        }

        public void LoadAllScenesFromBundle(string bundleName)
        {
            loadManager.LoadAllScenesFromBundle(bundleName);
        }

        public UnityEngine.Object[] LoadAllObjectsFromBundle(string bundleName)
        {
            return loadManager.LoadAllObjectsFromBundle(bundleName);
        }

        public void UnloadAllFromCurrentDepth()
        {
            loadManager.UnloadAllFromCurrentDepth();
        }

        public AssetBundle LoadBundleAndDependencies(string bundleName)
        {
            return loadManager.LoadBundleAndDependencies(bundleName);
        }
        
        public void LoadBundleThatContainsScene(string sceneName)
        {
            loadManager.LoadBundleThatContainsScene(sceneName);
        }

        public void UnloadBundleThatContainsScene(string sceneName)
        {
            loadManager.UnloadBundleThatContainsScene(sceneName);
        }
        
        public T Load<T>(string assetName) where T : UnityEngine.Object
        {
            return loadManager.LoadAsset<T>(assetName);
        }

        public string[] GetLoadedAssetBundlesName()
        {
            // Returns the name of each bundle the load manager reports as loaded, in its
            // enumeration order.
            return loadManager.GetLoadedAssetBundles().Select(bundle => bundle.name).ToArray();
        }

        public void IncreaseCacheDepth()
        {
            loadManager.IncreaseCacheDepth();
        }

        public void DecreaseCacheDepth()
        {
            loadManager.DecreaseCacheDepth();
        }

        public string[] GetScenesFilterByName(Func<string, bool> predicate)
        {
            return mapManager.GetScenesFilterByName(predicate);
        }

        /// <summary>
        /// Managers are disposed in the same order Initialize set them up.
        /// </summary>
        public void Dispose()
        {
            foreach(var manager in managers)
                manager.Dispose();
        }
        
        

    }

}
