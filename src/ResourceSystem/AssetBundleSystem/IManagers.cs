using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    /// <summary>
    /// A part of the asset bundle system that the resource manager starts (Init, in list order)
    /// and disposes.
    /// </summary>
    public interface IManager : IDisposable
    {
        void Init();
    }

    /// <summary>
    /// Loads an asset bundle file from the bundle folder.
    /// </summary>
    public interface IAssetBundleLoaderRaw
    {
        string BundlePath { get; }
        AssetBundle Load(string bundleName);
    }

    /// <summary>
    /// The bundles' manifest: every bundle name (with or without variant) and a bundle's dependencies.
    /// </summary>
    public interface IManifestManager
    {
        string[] GetAllAssetBundles();
        string[] GetAllAssetBundlesWithVariant();
        string[] GetAllDependencies(string assetBundleName);
    }

    /// <summary>
    /// Which bundle holds an asset or a scene.
    /// </summary>
    public interface IAssetBundleMap
    {
        string GetBundleContainingAsset(string assetName);
        string GetBundleContainingScene(string sceneName);
        string[] GetScenesFilterByName(Func<string, bool> predicate);
    }

    /// <summary>
    /// The bundle variants in use and the remapping of a bundle name to its variant.
    /// </summary>
    public interface IVariantManager
    {
        string[] Variants { get; }
        bool HasVariantAvailable(string assetBundleName);
        string RemapVariantName(string assetBundleName);
    }

    /// <summary>
    /// Loads and unloads bundles with their dependencies, and the scenes and assets in them; loaded
    /// bundles are cached by depth so a depth can be unloaded at once.
    /// </summary>
    public interface ILoadManager
    {
        void LoadScene(string sceneName, LoadSceneMode mode);
        IEnumerator LoadSceneAsync(string sceneName, LoadSceneMode mode);
        void LoadAllScenesFromBundle(string bundleName);
        UnityEngine.Object[] LoadAllObjectsFromBundle(string bundleName);
        AssetBundle LoadBundleAndDependencies(string bundleName);
        void LoadBundleThatContainsScene(string assetName);
        void UnloadBundleThatContainsScene(string sceneName);
        T LoadAsset<T>(string assetName) where T : UnityEngine.Object;
        IEnumerable<AssetBundle> GetLoadedAssetBundles();
        void UnloadAllFromCurrentDepth();
        void IncreaseCacheDepth();
        void DecreaseCacheDepth();
    }

    /// <summary>
    /// The asset bundle system as one service: the container starts it (which starts its managers)
    /// and disposes it.
    /// </summary>
    public interface IResourceManager : IInitializable, IDisposable
    {
    }
}
