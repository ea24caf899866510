/*
 * Loads every networked prefab listed by the injected map and adds each to the registry service,
 * but only when the configuration holds a true "Debug_Feed_Registry" flag.
 */
using UnityEngine;
using TellaDor.Services;
using Zenject;
using ResourceSystem.AssetBundleSystem;
using TellaDor.Configuration;

namespace ResourceSystem.AssetBundleSystem.Tellador
{
    /// <summary>
    /// Registers al the asset bundles with net components (turrets, proyectiles, vehicles, particles..etc)
    /// </summary>
    public class NetRegistryAssetsFromBundleFeeder : MonoBehaviour
    {
        [Inject]
        NetAssetBundleMap map;
        [Inject]
        IRegistryService registryService;
        [Inject]
        AssetBundleManager assetBundleManager;
        [Inject]
        IConfiguration configuration;

        public void Feed() {
            bool doFeed;
            // A missing key and a false value both skip feeding.
            bool hasConfigFlag = configuration.TryGetValue("Debug_Feed_Registry", out doFeed);

            if (hasConfigFlag && doFeed) {
                string[] fullPaths = map.GetFullPathAllNetObjects();
                foreach (string path in fullPaths) {
                    GameObject go = assetBundleManager.Load<GameObject>(path);
                    registryService.Add(go);
                }
            }
		
		}
	}
}
