/*
 * Describes one serialized vehicle part that comes from a prefab, from a named bundle asset, or
 * from no source. The part is loaded through the game object creation service before instances are
 * handed out. SetSpawnServiceAndLoad must run first: it stores the service and callback that Load
 * and Get use, then either reports loaded at once or starts Load. Network objects are spawned once
 * during loading and cached. For other pieces, each Get asks the service to create an object from
 * the prefab or the cached bundle asset. Dispose destroys the cached bundle asset and the network
 * object.
 */
using System;

using UnityEngine;

using TellaDor.Exceptions;
using TellaDor.Services;

namespace VehicleFactory
{
    [Serializable]
    public class VehiclePiece
    {
        public enum InstantiateFrom {Prefab, Bundle, None}
        public InstantiateFrom instantiateFrom = InstantiateFrom.None;

        public GameObject prefab;
        public string assetNameInBundle;

        private IGameObjectCreationService gameObjectCreationService;

        private GameObject prefabCachedFromBundle;
        private GameObject gameObjectCachedFromNet;

        private bool isLoaded;
        private Action<VehiclePiece> onLoadCallback;

        public VehiclePiece()
        { }

        public void SetSpawnServiceAndLoad(IGameObjectCreationService gameObjectCreationService, Action<VehiclePiece> onLoadCallback)
        {
            // Reset so that a reload reports not loaded until FireOnLoad runs again.
            isLoaded = false;
            this.gameObjectCreationService = gameObjectCreationService;
            this.onLoadCallback = onLoadCallback;

            // A piece with no source has nothing to fetch and reports loaded at once.
            if(instantiateFrom.Equals(InstantiateFrom.None))
            {
                FireOnLoad();
                return;
            }

            Load();
        }

        public T Get<T>()
        {
            object instance = GetSpawnedPiece();
            if (instance == null)
                return default(T);

            // A GameObject request returns the object itself; any other type is fetched from it
            // with GetComponent.
            if(typeof(T) == typeof(GameObject))
            {
                return (T)instance;
            }

            T component = ((GameObject)instance).GetComponent<T>();
            if (component != null)
                return component;

            // A missing component is logged as COMPONENT_NOT_FOUND and default(T) is returned
            // instead of throwing.
            string errMsg = "Component " + typeof(T) + " Not Found In Piece " + ((GameObject)instance).name;
            Debug.LogException(new JALTALORException(ExceptionLayer.SERVICE, ExceptionCode.COMPONENT_NOT_FOUND, errMsg));
            Debug.LogError(errMsg);
            return default(T);
        }
        
        public void Dispose()
        {
            // For a network piece loaded from a bundle, both caches are filled, so both are
            // destroyed here.
            if (ObjectUtil.IsNotNull(prefabCachedFromBundle))
            {
                gameObjectCreationService.Destroy(prefabCachedFromBundle);
                prefabCachedFromBundle = null;
            }

            if (ObjectUtil.IsNotNull(gameObjectCachedFromNet))
            {
                gameObjectCreationService.Destroy(gameObjectCachedFromNet);
                gameObjectCachedFromNet = null;
            }
        }

        private GameObject GetSpawnedPiece()
        {
            // Prefab pieces use the serialized prefab. Every other source goes through the bundle
            // cache, which requests a load when it is still empty and returns whatever is cached
            // at that moment.
            GameObject go = instantiateFrom == InstantiateFrom.Prefab ? prefab : GetFromBundle();
            if (go == null)
            {
                return null;
            }

            // Network pieces hand back the one object spawned during loading rather than creating
            // another.
            if (NetGameObjectUtils.IsNetGameObject(go))
                return gameObjectCachedFromNet;

            return gameObjectCreationService.Create(go);
        }

        private GameObject GetFromBundle()
        {
            if(ObjectUtil.IsNull(prefabCachedFromBundle))
                Load();

            return prefabCachedFromBundle;
        }

        private void Load()
        {
            if (instantiateFrom == InstantiateFrom.Prefab)
            {
                // A Prefab piece without a prefab is logged and thrown as PIECE_LOAD_ERROR, and
                // the load callback never runs.
                if (prefab == null)
                {
                    string errorMsg = "Trying to load a null or emtpy Prefab Piece. Please check the piece collection";
                    JALTALORException exception = new JALTALORException(ExceptionLayer.SERVICE, ExceptionCode.PIECE_LOAD_ERROR,
                        errorMsg);
                    Debug.LogException(exception);
                    Debug.LogError(errorMsg);
                    throw exception;
                }
                else if(NetGameObjectUtils.IsNetGameObject(prefab))
                {
                    // A network prefab counts as loaded only when OnNetSpawn receives the spawned
                    // object.
                    CacheNetObject(prefab);
                }
                else
                {
                    FireOnLoad();
                }

            }
            else
            {
                // Bundle assets arrive through OnLoadFromBundle. With an empty name nothing is
                // requested and the piece stays unloaded.
                if (assetNameInBundle != string.Empty)
                    gameObjectCreationService.GetEntity(assetNameInBundle, OnLoadFromBundle);
                else
                    Debug.LogError("ERROR: Nombre Vacio");
            }
        }

        private void OnLoadFromBundle(GameObject go)
        {
            if (!NetGameObjectUtils.IsNetGameObject(go))
                CacheBundleObject(go);
            else
                CacheNetObject(go);
        }

        private void CacheBundleObject(GameObject go)
        {
            prefabCachedFromBundle = go;
            FireOnLoad();
        }

        private void CacheNetObject(GameObject go)
        {
            // For a bundle source the fetched asset is kept so that Get and Dispose can reach it;
            // a Prefab source already holds it in prefab.
            if (instantiateFrom == InstantiateFrom.Bundle)
                prefabCachedFromBundle = go;

            gameObjectCreationService.NetCreate(go, OnNetSpawn);
        }

        private void OnNetSpawn(GameObject netGo)
        {
            gameObjectCachedFromNet = netGo;
            FireOnLoad();
        }

        private void FireOnLoad()
        {
            // The flag is set before the callback so the callback already sees IsLoaded as true.
            isLoaded = true;
            if (ObjectUtil.IsNotNull(onLoadCallback))
                onLoadCallback(this);
        }

        public bool IsLoaded()
        {
            return isLoaded;
        }

    }
}
