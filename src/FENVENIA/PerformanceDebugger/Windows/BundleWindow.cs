/*
 * Loads a prefab by typed name in one of three ways and places one instance in front of a scene
 * camera. The ways are the injected bundle service, an asset bundle file at a typed path, or
 * Resources. Every route ends in OnLoad, which starts InstantiateGO. That coroutine destroys the
 * previous instance, waits one frame, then instantiates the new object. Only the most recent
 * instance is tracked, so "Delete Last" and each new load remove just that one.
 */
using TellaDor.Services;
using System.Collections;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class BundleWindow : BaseWindow
    {
        #region Private Variables

        [Inject]
        IBundleService bundleService;

        /// <summary>
        /// Returned as is by WindowSize, unlike other windows that build the size inline.
        /// </summary>
        Vector2 windowSize = new Vector2(300, 250);

        private string goToInstantiate = "Name of Go To Instantiate (No Extension)";
        private string bundlePath = "Path to the Bundle";

        /// <summary>
        /// Holds only the latest instance; anything spawned before it is no longer referenced.
        /// </summary>
        private GameObject instancedObject;

        #endregion

        #region Protected Methods

        protected override Vector2 WindowSize()
        {
            return windowSize;
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();

            GUILayout.Label("Name: ");
            goToInstantiate = GUILayout.TextArea(goToInstantiate);

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();

            GUILayout.Label("Bundle: ");
            bundlePath = GUILayout.TextArea(bundlePath);

            GUILayout.EndHorizontal();

            if (GUILayout.Button("Bundle Service"))
            {
                LoadFromBundleService();
            }
            if (GUILayout.Button("Embedded Bundle"))
            {
                LoadFromEmbeddedBundle();
            }
            if (GUILayout.Button("From Resources"))
            {
                LoadFromResources();
            }
            if (GUILayout.Button("Delete Last"))
            {
                DeleteLast();
            }
        }

        private void LoadFromBundleService()
        {
            // OnLoad is passed as the callback that receives the loaded asset.
            bundleService.LoadAsset(goToInstantiate.AddExtension("prefab"), OnLoad);
        }

        private void LoadFromEmbeddedBundle()
        {
            AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
            if (bundle != null)
            {
                var asset = bundle.LoadAsset(goToInstantiate.AddExtension("prefab"));
                // Unloading with false frees the bundle but keeps the loaded asset usable for
                // instantiation, and it lets the same file be loaded again on the next press.
                bundle.Unload(false);
                OnLoad(asset);
            }
            else
            {
                Debug.LogWarning("Error Loading Embedded Bundle " + bundlePath);
            }
        }

        private void OnLoad(Object obj)
        {
            StartCoroutine(InstantiateGO(obj));
        }

        private IEnumerator InstantiateGO(Object obj)
        {
            DeleteLast();
            // The new object is created one frame after the old one is destroyed.
            yield return null;

            // Prefers "Camera_1", falls back to "Camera_0", and places the object at the world
            // origin if neither exists.
            var camera = GameObject.Find("Camera_1");
            if (camera.IsNull())
            {
                camera = GameObject.Find("Camera_0");
            }
            
            if (camera != null)
            {
                // Spawns 10 units along the camera's forward direction. For example, a camera at
                // (0, 1, 0) facing +Z places it at (0, 1, 10). The "as" cast leaves
                // instancedObject null if the asset is not a GameObject.
                instancedObject = Instantiate(obj, camera.transform.position + camera.transform.forward * 10, Quaternion.identity) as GameObject;
            }
            else
            {
                instancedObject = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            }
        }

        private void LoadFromResources()
        {
            // Resources are looked up by the plain name, without the prefab extension the other
            // two routes add.
            var res = Resources.Load<GameObject>(goToInstantiate);
            OnLoad(res);
        }

        private void DeleteLast()
        {
            if (instancedObject.IsNotNull())
            {
                // DestroyImmediate removes the object at once, so it is gone before the
                // coroutine's frame wait.
                DestroyImmediate(instancedObject);
            }
        }
        #endregion
    }
}
