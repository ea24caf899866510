/*
 * Loads the manifest bundle named by manifestPath through the raw loader during Init and keeps the
 * AssetBundleManifest it holds. Dependency and bundle-list queries are answered from that
 * manifest, so they have nothing to read before Init. Dispose unloads the manifest bundle, which
 * destroys the manifest object with it.
 */
using UnityEngine;
using Zenject;

namespace ResourceSystem.AssetBundleSystem
{
    public class ManifestManager : MonoBehaviour, IManifestManager, IManager
    {
        [SerializeField]
        public string manifestPath = string.Empty;

        private AssetBundle manifestAssetBundle;

        [Inject]
        private IAssetBundleLoaderRaw rawLoader;

        public AssetBundleManifest Manifest { get; private set; }

        public void Init()
        {
            LoadManifest();
        }


        private void LoadManifest()
        {
            // manifestPath is resolved by the raw loader, so it is relative to the loader's bundle
            // folder or to streaming assets.
            manifestAssetBundle = rawLoader.Load(manifestPath);
            Manifest = manifestAssetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            // Returns both direct and indirect dependencies, which lets LoadManager load a
            // bundle's whole chain in a single pass.
            return Manifest.GetAllDependencies(assetBundleName);
        }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            return Manifest.GetDirectDependencies(assetBundleName);
        }

        public string[] GetAllAssetBundles()
        {
            return Manifest.GetAllAssetBundles();
        }

        public string[] GetAllAssetBundlesWithVariant()
        {
            return Manifest.GetAllAssetBundlesWithVariant();
        }

        public void Dispose()
        {
            manifestAssetBundle.Unload(true);
        }
    }
}
