/*
 * Loads scenes either from asset bundles or directly through Zenject's scene loader, and raises
 * OnSceneryLoaded when the scene load completes. For bundles it asks the bundle service first and
 * loads the scene once the bundle reports FINISHED. Single and additive loads share one path, with
 * the isAdditive field carrying the chosen mode across the bundle callback.
 */
using Zenject;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace TellaDor.Services
{
    public class GlobalSceneryService : MonoBehaviour, IGlobalSceneryService
    {
        /// <summary>
        /// Public and serialized, so the source can be set per instance in the editor; Bundle is
        /// the default.
        /// </summary>
        public LoadFromSource loadSceneFrom = LoadFromSource.Bundle;

        [Inject]
        private IBundleService _bundleService;
        [Inject]
        private DiContainer _container;
        [Inject]
        private ZenjectSceneLoader _zenjectSceneLoader; 

        private const string LOG_TAG = "Scenery Service";
        /// <summary>
        /// A single shared field: if a single and an additive load overlap, both bundle callbacks
        /// use whichever mode was set last.
        /// </summary>
        private bool isAdditive;

        public LoadFromSource LoadSceneFrom { get { return loadSceneFrom; } }

        public event SceneryLoaded OnSceneryLoaded;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public void GlobalInitialization()
        {
            
        }   
  
        public string ServiceName
        {
            get
            {
                return this.GetType().ToString();
            }
        }
        public bool IsServiceReady
        {
            get;
            private set;
        }       

        public void LoadScene(string sceneName)
        {
            isAdditive = false;
            if (loadSceneFrom == LoadFromSource.Bundle)
            {
                _bundleService.LoadScene(sceneName, LoadBundleStatusCallBack);
            }
            else
            {
                StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Single));
            }
        }

        public void LoadSceneAdditive(string sceneName)
        { 
            // An empty name is logged and still reported as loaded, so listeners waiting on
            // OnSceneryLoaded carry on.
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("Scenery Service Scene name is empty or null " + "loading scene additive");
                FireOnSceneryLoaded();
                return;
            }
            isAdditive = true;
            if (loadSceneFrom == LoadFromSource.Bundle)
            {
                _bundleService.LoadSceneAdditive(sceneName, LoadBundleStatusCallBack);
            }
            else
            {
                StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Additive));
            }
        }

        private void LoadBundleStatusCallBack(string sceneName, BundleLoadStatus status)
        {
            // Intermediate bundle statuses are ignored; only FINISHED moves on to loading the
            // scene.
            if (status != BundleLoadStatus.FINISHED)
                return;           
            if (isAdditive)
                StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Additive));
            else
                StartCoroutine(LoadSceneCoroutine(sceneName, LoadSceneMode.Single));
        }
        private void LoadCallback(Scene scn)
        {
            if (scn.isLoaded)
                FireOnSceneryLoaded();
        }

        private IEnumerator LoadSceneCoroutine(string sceneName, LoadSceneMode loadSceneMode)
        {
            // Single loads use no Zenject relationship, and additive loads are loaded as siblings
            // of the current scene context. The coroutine then polls once per end of frame until
            // the operation is done.
            AsyncOperation ao = _zenjectSceneLoader.LoadSceneAsync(sceneName, loadSceneMode, null, loadSceneMode == LoadSceneMode.Single ? LoadSceneRelationship.None : LoadSceneRelationship.Sibling);
            while (!ao.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            FireOnSceneryLoaded();
        }
        
        private void FireOnSceneryLoaded()
        {
            if (OnSceneryLoaded != null)            
                OnSceneryLoaded("last");            
        }      

    }
}
