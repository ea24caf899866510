/*
 * Keeps a name-keyed cache of prefab GameObjects loaded from the bundle service and instantiates
 * copies through a Zenject DiContainer, so the copies get injected. Create builds a host
 * GameObject at the origin, adds this component and initializes it; Initialize is private and
 * called only there. GetAsset answers from the cache at once or goes through LoadAsset, which
 * queues callbacks per name so that concurrent requests for one asset trigger a single bundle
 * load. OnAssetLoaded caches the result and drains that queue.
 */
using TellaDor.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;
using UnityEngine;

namespace TellaDor.Services
{
    public class EntityFactory : MonoBehaviour, IAbstractEntityFactory
    {
        private readonly string logTag = typeof(EntityFactory).ToString();
        public string ServiceName
        {
            get
            {
                return "IAbstractEntityFactory";
            }
        }
        public bool IsServiceReady { get; private set; }

        private IBundleService bundleService;

        private Dictionary<string, GameObject> entitiesCache;
        private Dictionary<string, List<Action<GameObject>>> onLoadCallbacks;
        private Transform entityFactoryRoot;

        private DiContainer container;

        public static EntityFactory Create(IBundleService bundleService,DiContainer container)
        {
            Transform newGameObject = new GameObject("Entity Factory").transform;
            newGameObject.transform.position = Vector3.zero;
            EntityFactory factory = newGameObject.gameObject.AddComponent<EntityFactory>();
            factory.Initialize(bundleService,container);
            return factory;
        }

        private void Initialize(IBundleService bundleService, DiContainer container)
        {
            this.bundleService = bundleService;            
            this.container = container;
            onLoadCallbacks = new Dictionary<string, List<Action<GameObject>>>();
            entityFactoryRoot = this.gameObject.transform;
            entitiesCache = new Dictionary<string, GameObject>();
        }
        /// <summary>
        /// Only names already cached can be instantiated. An unloaded name throws SMKException
        /// instead of starting a load, so callers load first through GetAsset, LoadAsset or
        /// IsLoaded.
        /// </summary>
        public GameObject CreateInstance(string entityName)
        {
            if (entitiesCache.ContainsKey(entityName))
            {                
                return container.InstantiatePrefab(entitiesCache[entityName]);
            }
            else
                throw new SMKException((int)ExceptionTypes.SMKException_ENTITY_FACTORY, (int)ErrorNumbers.ERROR_EF_ENTITY_NOT_FOUND, "Prefab " + entityName + " not found in Entities cache");
        }
        /// <summary>
        /// The prefab is cached under its name on first use. A later, different prefab with the
        /// same name therefore instantiates the first cached one.
        /// </summary>
        public GameObject CreateInstance(GameObject prefab)
        {
            if(!entitiesCache.ContainsKey(prefab.name))            
                AddAssetToCache(prefab);

            return container.InstantiatePrefab(entitiesCache[prefab.name]);
        }
        public void GetAsset(string assetName, Action<GameObject> onLoad)
        {
            // A cache hit runs the callback synchronously, before GetAsset returns; a miss runs it
            // later from OnAssetLoaded.
            if (entitiesCache.ContainsKey(assetName))            
                onLoad(entitiesCache[assetName]);                                       
            else            
                LoadAsset(assetName, onLoad);            
        }
        public void LoadAsset(string entityName, Action<GameObject> onLoad)
        {
            // A request for a name already in flight only appends its callback. For example, two
            // LoadAsset("Crate") calls before the bundle answers give one bundle request and two
            // callbacks.
            if (onLoadCallbacks.ContainsKey(entityName))
                onLoadCallbacks[entityName].Add(onLoad);
            else
            {
                onLoadCallbacks.Add(entityName, new List<Action<GameObject>>());
                onLoadCallbacks[entityName].Add(onLoad);
                bundleService.LoadAsset(entityName.ToBundlePrefabString(), OnAssetLoaded);
            }
            
        }

        private void OnAssetLoaded(UnityEngine.Object asset)
        {
            AddAssetToCache(asset);

            // Callbacks are looked up by the loaded asset's name, so they run only when that name
            // equals the entityName they were queued under. The entry is removed after all of them
            // have run.
            if (onLoadCallbacks.ContainsKey(asset.name))
            {
                foreach (Action<GameObject> callback in onLoadCallbacks[asset.name])
                {
                    callback(asset as GameObject);
                }
                onLoadCallbacks.Remove(asset.name);
            }
        }

        public bool IsLoaded(string entityName)
        {
            var isLoaded = entitiesCache.ContainsKey(entityName);
            if (!isLoaded)
            {
                // Returns false and starts a load with an empty callback as a side effect. Polling
                // IsLoaded until it returns true therefore both triggers and awaits the load.
                LoadAsset(entityName, o => { });
            }
            return isLoaded;
        }
        private void AddAssetToCache(UnityEngine.Object obj)
        {
            GameObject go = obj as GameObject;
            // Assets that are not GameObjects are dropped. On a duplicate name the first cached
            // entry is kept and two warnings are logged, one with the cached object as the log
            // context.
            if (go.IsNull() || entitiesCache.IsNull())
                return;
            if (entitiesCache.ContainsKey(go.name))
            {
                PrintAssetAlreadyInCache(go.name, go);
                return;
            }

            entitiesCache.Add(go.name, go);
        }

        private void PrintAssetAlreadyInCache(string key, GameObject go)
        {
            GameObject gameObjectInCache = entitiesCache[key];
            string msgError = string.Format("{0} is already in the EntityFactory Cache with {1} value. {2} was intendeed to add. Please check in Exercise Entity Definition", key, gameObjectInCache, go.ToString());
            Debug.LogWarning(msgError, gameObjectInCache);
            Debug.LogWarning(logTag + msgError);
        }

        /// <summary>
        /// Returns a new list of the cached names, so callers may change it without touching the
        /// cache.
        /// </summary>
        public List<string> GetCache()
        {
            return entitiesCache.Keys.ToList();
        }
    }
}
