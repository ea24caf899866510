/*
 * Loads an AssetBundle from disk by name. The name is resolved against either the platform's
 * streaming assets folder or the configurable bundlePath. A failed load returns null instead of
 * throwing, and both outcomes are logged only when verbose is set.
 */
using System.IO;
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem
{
    public class AssetBundleLoaderRaw : MonoBehaviour, IAssetBundleLoaderRaw
    {
        [SerializeField]
        private string bundlePath = string.Empty;
        public bool useStreamingAssets = false;

        [SerializeField]
        private bool verbose = false;

        public string BundlePath
        {
            get => bundlePath;
            set => bundlePath = value;
        }

        public AssetBundle Load(string bundleName)
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(GetFullPath(bundleName));

            if (bundle == null)
            {
                Log("Failed to load AssetBundle!: " + bundleName);
                return null;
            }
            
            Log("Success to load AssetBundle!: " + bundleName);
            return bundle;
        }
        
        private void Log(string log)
        {
            if (!verbose)
                return;

            Debug.Log(log);
        }

        /// <summary>
        /// When useStreamingAssets is set, bundlePath is ignored. Path.Combine returns bundleName
        /// unchanged if it is already a rooted path.
        /// </summary>
        private string GetFullPath(string bundleName)
        {
            return Path.Combine
                (useStreamingAssets ? Application.streamingAssetsPath : bundlePath, bundleName);
        }
    }
}
