using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ResourceSystem.AssetBundleSystem;
using ResourceSystem.AssetBundleSystem.Tellador;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    /// <summary>
    /// The bundle service over the asset bundle system (src/ResourceSystem/AssetBundleSystem) that
    /// its prefab holds: at global initialization the translator points the system at the
    /// configured bundle folder and variants, the system's managers start and the net objects of
    /// the bundles are registered. Assets are then loaded from the bundles, falling back to
    /// Resources when no bundle holds them (or the prefab has no bundle system). Scene bundles are
    /// loaded before their scene is loaded and are freed together when the scenery is unloaded.
    /// </summary>
    public class AssetBundleService : MonoBehaviour, IBundleService
    {
        private const string LogTag = "AssetBundleService";

        [InjectOptional] private AssetBundleManager assetBundleManager;
        [InjectOptional] private TelladorAssetBundleTranslator translator;
        [InjectOptional] private NetRegistryAssetsFromBundleFeeder registryFeeder;

        /// <summary>
        /// True between InitBundlesForScene and UnloadBundles: the scene's bundles are cached one
        /// depth above the global ones.
        /// </summary>
        private bool sceneDepthOpen;
        private string latestVersion;

        public string ServiceName => "TellaDor.Services.AssetBundleService";
        public bool IsServiceReady { get; private set; }

        /// <summary>
        /// Whether a bundle system is working; without it every load comes from Resources.
        /// </summary>
        public bool BundlesAvailable { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event BundleManagerVersion OnBundleVersionResult;
        public event LoadingBundle OnLoadingBundle;

        public void GlobalInitialization()
        {
            if (assetBundleManager == null)
                assetBundleManager = GetComponentInChildren<AssetBundleManager>(true);
            if (translator == null)
                translator = GetComponentInChildren<TelladorAssetBundleTranslator>(true);
            if (registryFeeder == null)
                registryFeeder = GetComponentInChildren<NetRegistryAssetsFromBundleFeeder>(true);

            if (assetBundleManager != null)
            {
                try
                {
                    if (translator != null)
                        translator.Configure();
                    assetBundleManager.Initialize();
                    BundlesAvailable = true;
                }
                catch (Exception e)
                {
                    Debug.LogError($"{LogTag} The asset bundle system could not start: {e.Message}");
                    OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_BUNDLES, ErrorCodes.CODE_BUNDLES_ERROR_LOADING_MANIFEST, e.Message);
                    return;
                }

                if (registryFeeder != null)
                    registryFeeder.Feed();
            }
            else
            {
                Debug.LogWarning($"{LogTag} No asset bundle system: assets are loaded from Resources");
            }

            ReadLatestVersion();
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// The bundles' version: the first line of the bundles' version file under the data
        /// folder, empty when there is none. The result is also raised through
        /// OnBundleVersionResult.
        /// </summary>
        public string ReadLatestVersion()
        {
            string file = Path.Combine(Application.dataPath, FileNames.bundlesVersion.Replace('\\', Path.DirectorySeparatorChar));
            latestVersion = string.Empty;
            if (File.Exists(file))
            {
                string firstLine = File.ReadLines(file).FirstOrDefault();
                latestVersion = firstLine == null ? string.Empty : firstLine.Trim();
            }
            OnBundleVersionResult?.Invoke(latestVersion);
            return latestVersion;
        }

        public void LoadAsset(string name, Action<Object> onLoad)
        {
            Object asset = LoadObject(name);
            onLoad?.Invoke(asset);
        }

        public void LoadAssets(string[] names, Action<Object[]> onLoad)
        {
            LoadAssets(names, null, onLoad);
        }

        /// <summary>
        /// The extension is added to each name that does not end with it; the loaded objects come
        /// in the order of the names, null where one was not found.
        /// </summary>
        public void LoadAssets(string[] names, string extension, Action<Object[]> onLoad)
        {
            names = names ?? new string[0];
            var assets = new Object[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i];
                if (!string.IsNullOrEmpty(extension) && name != null)
                {
                    string suffix = extension.StartsWith(".") ? extension : "." + extension;
                    if (!name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                        name += suffix;
                }
                assets[i] = LoadObject(name);
            }
            onLoad?.Invoke(assets);
        }

        public void LoadFromResources(string name, Action<Object> onLoad)
        {
            onLoad?.Invoke(string.IsNullOrEmpty(name) ? null : Resources.Load(name));
        }

        public void LoadAllAssetsFromBundle(string bundleName, Action<Object[]> onLoad)
        {
            Object[] assets = new Object[0];
            if (BundlesAvailable && !string.IsNullOrEmpty(bundleName))
            {
                OnLoadingBundle?.Invoke(bundleName);
                assets = assetBundleManager.LoadAllObjectsFromBundle(bundleName) ?? new Object[0];
            }
            onLoad?.Invoke(assets);
        }

        public void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
        {
            StartCoroutine(LoadSceneBundleCoroutine(sceneName, onStatusChanged));
        }

        /// <summary>
        /// Same as LoadScene: the service only loads the bundle; the caller loads the scene
        /// additively or not once the status is FINISHED.
        /// </summary>
        public void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
        {
            StartCoroutine(LoadSceneBundleCoroutine(sceneName, onStatusChanged));
        }

        public void LoadSceneBundle(string sceneName, Action OnBundleLoaded)
        {
            StartCoroutine(LoadSceneBundleCoroutine(sceneName, (scene, status) =>
            {
                if (status == BundleLoadStatus.FINISHED)
                    OnBundleLoaded?.Invoke();
            }));
        }

        public string[] GetLoadedAssetBundlesName()
        {
            return BundlesAvailable ? assetBundleManager.GetLoadedAssetBundlesName() : new string[0];
        }

        /// <summary>
        /// The scenes of a scenery, named after it (the name, optionally followed by "_" and a
        /// part such as a zone, "_lighting" or "_oc"), in name order. From bundles, the scenes the
        /// bundle map lists; from prefabs, the scenes the player registered.
        /// </summary>
        public string[] GetLocalizatedScenes(string name, LoadFromSource loadSceneFrom = LoadFromSource.Bundle)
        {
            if (string.IsNullOrEmpty(name))
                return new string[0];

            if (loadSceneFrom == LoadFromSource.Bundle && BundlesAvailable)
            {
                return assetBundleManager.GetScenesFilterByName(scene => IsSceneOf(scene, name))
                    .OrderBy(scene => scene, StringComparer.OrdinalIgnoreCase).ToArray();
            }

            var scenes = new List<string>();
            if (SceneManager.IsSceneRegistered(name))
                scenes.Add(name);
            foreach (string suffix in new[] { "_lighting", "_Lighting", "_oc", "_OC" })
            {
                if (SceneManager.IsSceneRegistered(name + suffix))
                    scenes.Add(name + suffix);
            }
            return scenes.ToArray();
        }

        /// <summary>
        /// Opens a new cache depth, so that the scene's bundles are freed together by
        /// UnloadBundles.
        /// </summary>
        public void InitBundlesForScene()
        {
            if (!BundlesAvailable || sceneDepthOpen)
                return;
            assetBundleManager.IncreaseCacheDepth();
            sceneDepthOpen = true;
        }

        /// <summary>
        /// Unloads a loaded bundle (with its loaded objects when clean is set). Returns false when
        /// the bundle is not loaded.
        /// </summary>
        public bool UnloadBundle(string bundleName, bool clean)
        {
            if (!BundlesAvailable || string.IsNullOrEmpty(bundleName))
                return false;
            string loadedName = assetBundleManager.GetLoadedAssetBundlesName()
                .FirstOrDefault(n => string.Equals(n, bundleName, StringComparison.OrdinalIgnoreCase));
            if (loadedName == null)
                return false;
            // The bundle is loaded, so this returns the cached one without loading anything.
            AssetBundle bundle = assetBundleManager.LoadBundleAndDependencies(loadedName);
            if (bundle == null)
                return false;
            bundle.Unload(clean);
            return true;
        }

        /// <summary>
        /// Frees the bundles loaded since InitBundlesForScene.
        /// </summary>
        public void UnloadBundles()
        {
            if (!BundlesAvailable || !sceneDepthOpen)
                return;
            assetBundleManager.UnloadAllFromCurrentDepth();
            assetBundleManager.DecreaseCacheDepth();
            sceneDepthOpen = false;
        }

        public void UnloadSceneBundle(string sceneName)
        {
            if (!BundlesAvailable || string.IsNullOrEmpty(sceneName))
                return;
            assetBundleManager.UnloadBundleThatContainsScene(sceneName);
        }

        private void OnDestroy()
        {
            if (BundlesAvailable)
                assetBundleManager.Dispose();
        }

        private Object LoadObject(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            Object asset = null;
            if (BundlesAvailable)
            {
                try
                {
                    asset = assetBundleManager.Load<Object>(name);
                }
                catch (Exception e)
                {
                    Debug.LogWarning($"{LogTag} {name} is in no bundle: {e.Message}");
                }
            }
            if (asset == null)
                asset = Resources.Load(Path.ChangeExtension(name, null));
            return asset;
        }

        /// <summary>
        /// Reports STARTED, loads the bundle holding the scene (when bundles are in use) and
        /// reports FINISHED on the next frame, so the caller can then load the scene.
        /// </summary>
        private IEnumerator LoadSceneBundleCoroutine(string sceneName, Action<string, BundleLoadStatus> onStatusChanged)
        {
            onStatusChanged?.Invoke(sceneName, BundleLoadStatus.STARTED);
            if (BundlesAvailable)
            {
                OnLoadingBundle?.Invoke(sceneName);
                try
                {
                    assetBundleManager.LoadBundleThatContainsScene(sceneName);
                }
                catch (Exception e)
                {
                    Debug.LogError($"{LogTag} No bundle holds the scene {sceneName}: {e.Message}");
                }
            }
            yield return null;
            onStatusChanged?.Invoke(sceneName, BundleLoadStatus.INTERVAL);
            onStatusChanged?.Invoke(sceneName, BundleLoadStatus.FINISHED);
        }

        private static bool IsSceneOf(string scenePath, string sceneryName)
        {
            string scene = Path.GetFileNameWithoutExtension(scenePath.Replace('\\', '/'));
            return scene.Equals(sceneryName, StringComparison.OrdinalIgnoreCase)
                || scene.StartsWith(sceneryName + "_", StringComparison.OrdinalIgnoreCase);
        }
    }
}
