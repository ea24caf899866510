/*
 * Map element that also records whether the asset is a prefab carrying a RegistrableIdentity
 * component.
 */
using UnityEngine;
using System;
using TellaDor.Services.Registry;
using ResourceSystem.AssetBundleSystem;

namespace ResourceSystem.AssetBundleSystem.Tellador {
    [Serializable]
    public class NetMapElement : MapElement {
        public bool isNetPrefab;

        protected override void Init(AssetBundle assetBundle, string fullPath, bool isScene) {
            base.Init(assetBundle, fullPath, isScene);
            isNetPrefab = IsNetPrefab(assetBundle);
        }

        /// <summary>
        /// Only ".prefab" assets are loaded from the open bundle to check for the component;
        /// anything else, or a prefab that fails to load, counts as not networked.
        /// </summary>
        bool IsNetPrefab(AssetBundle assetBundle) {
            bool isPrefab = extension == "prefab";
            if (isPrefab) {
                GameObject prefab = assetBundle.LoadAsset<GameObject>(nameWithExtension);

                if (prefab != null) {
                    bool isRegistrable = prefab.GetComponent<RegistrableIdentity>() != null;
                    return isRegistrable;
                }
            }

            return false;
        }

    }
}
