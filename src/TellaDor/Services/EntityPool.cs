/*
 * Hands out pooled GameObject instances by name. When the pool has no free instance and the asset
 * is already loaded, it creates one through EntityFactory. Requests for assets that are not loaded
 * yet are queued per name in onLoadCallbacks. The first request for a name starts a factory load,
 * and OnObjectLoadedInFactory later creates an instance and answers every queued callback for that
 * name. Released instances go back to GameObjectPool for reuse, and Destroy empties both the queue
 * and the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class EntityPool : IAbstractEntityPool<GameObject>
    {
        private EntityFactory entityFactory;
        private GameObjectPool gameObjectPool;

        /// <summary>
        /// Pending callbacks keyed by entity name; an entry is added by the first request for a
        /// not-yet-loaded name and removed when that load completes.
        /// </summary>
        private Dictionary<string, List<Action<GameObject>>> onLoadCallbacks;

        public EntityPool(IBundleService bundleService, DiContainer container)
        {
            entityFactory = EntityFactory.Create(bundleService, container);
            gameObjectPool = GameObjectPool.Create();

            onLoadCallbacks = new Dictionary<string, List<Action<GameObject>>>();
        }

        /// <summary>
        /// True when a pooled instance is free or the factory already holds the asset, meaning
        /// GetObject(name) can answer without waiting for a load.
        /// </summary>
        public bool HasObject(string entityName)
        {
            return gameObjectPool.IsAnyAvaliable(entityName) || entityFactory.IsLoaded(entityName);
        }

        public void LoadEntity(string entityName, Action<GameObject> onLoad)
        {
            entityFactory.LoadAsset(entityName, onLoad);
        }

        /// <summary>
        /// When no instance is free, a new one is created from the factory and pooled first, so
        /// that Get has one to hand out.
        /// </summary>
        public GameObject GetObject(string name)
        {
            if (!gameObjectPool.IsAnyAvaliable(name))
            {
                gameObjectPool.Add(name, entityFactory.CreateInstance(name));
            }

            return gameObjectPool.Get(name);
        }

        /// <summary>
        /// Pools by prefab.name, so instances of different prefabs that share a name end up in the
        /// same bucket.
        /// </summary>
        public GameObject GetObject(GameObject prefab)
        {
            if (!gameObjectPool.IsAnyAvaliable(prefab.name))
            {
                gameObjectPool.Add(prefab.name, entityFactory.CreateInstance(prefab));
            }

            return gameObjectPool.Get(prefab.name);
        }

        public void Destroy()
        {
            onLoadCallbacks.Clear();
            gameObjectPool.Destroy();
        }

        /// <summary>
        /// Callbacks for the same name accumulate in a list, and only the first call asks the
        /// factory to load the asset.
        /// </summary>
        public void GetObject(string name, Action<GameObject> onLoad)
        {
            // Ready assets answer synchronously, before this method returns.
            if (HasObject(name))
            {
                onLoad(GetObject(name));
                return;
            }

            bool isFirstRequest = !onLoadCallbacks.ContainsKey(name);
            if (isFirstRequest)
            {
                onLoadCallbacks.Add(name, new List<Action<GameObject>>());
            }

            onLoadCallbacks[name].Add(onLoad);
            if (isFirstRequest)
            {
                entityFactory.LoadAsset(name, OnObjectLoadedInFactory);
            }
        }
        public void GetObject(GameObject prefab, Action<GameObject> onLoad)
        {
            onLoad(GetObject(prefab));
        }

        /// <summary>
        /// Passes the asset itself back through the factory, not a pooled instance.
        /// </summary>
        public void GetPrefab(string name, Action<GameObject> onLoad)
        {
            entityFactory.GetAsset(name, onLoad);
        }

        /// <summary>
        /// An instance of the loaded object is pooled under its name, so it must match the requested
        /// name or the callback lookup fails.
        /// </summary>
        private void OnObjectLoadedInFactory(GameObject obj)
        {
            gameObjectPool.Add(obj.name, entityFactory.CreateInstance(obj));

            // Each callback gets its own instance through GetObject; the list is removed before
            // the callbacks run.
            List<Action<GameObject>> callbacks = onLoadCallbacks[obj.name];
            onLoadCallbacks.Remove(obj.name);
            for (int i = 0; i < callbacks.Count; i++)
            {
                // GetObject creates a further instance whenever the one pooled above has been
                // taken, so three queued callbacks receive three separate instances.
                callbacks[i](GetObject(obj.name));
            }
        }

        public void ReleaseObject(GameObject obj)
        {
            gameObjectPool.Release(obj);
        }
    }
}
