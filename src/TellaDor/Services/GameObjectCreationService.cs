/*
 * Creates GameObjects for a scene, locally through an EntityPool and across the network through
 * UNet spawn messages, and announces each new object through its creation events. Create returns
 * the object at once. Spawn and SafeCreate queue a per-name callback and let the pool call OnSpawn
 * once the object exists. NetCreate sends a SPAWN_REQUEST; the server instantiates and
 * network-spawns the object and answers with its netId, and the client then finds the object,
 * injects it and runs the callback stored under the request id. InitializeInScene registers the
 * message handlers, and FinalizeInScene destroys the pool and, on the host, the objects spawned
 * for clients.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;

namespace TellaDor.Services
{
    public class GameObjectCreationService : MonoService, IGameObjectCreationService
    {
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        public event System.Action<GameObject> OnGameObjectCreation;
        public event System.Action<GameObject> OnNetGameObjectCreation;
        public event System.Action<GameObject> OnReplayGameObjectSpawn;
        

        private EntityPool pool;

        IBundleService _bundleService;
        DiContainer _container;

        /// <summary>
        /// Per-name queues of callbacks for Spawn and SafeCreate, consumed first-in first-out by
        /// CallCallback. The field is null after FinalizeInScene, so those calls belong between
        /// injection and finalization.
        /// </summary>
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Action<GameObject>>> spawnCallback;

        INetworkService _netService;
        INetworkMessageService _netMessageService;
        NetworkMessageID networkMessageId;

        /// <summary>
        /// Server-side list of identities spawned in answer to client requests. NetFinalize
        /// destroys them on the host.
        /// </summary>
        System.Collections.Generic.List<NetworkIdentity> spawnedIdentities = new System.Collections.Generic.List<NetworkIdentity>();
        /// <summary>
        /// Client-side callbacks for pending NetCreate requests, keyed by requestId.
        /// </summary>
        System.Collections.Generic.Dictionary<int, System.Action<GameObject>> netSpawnCallback = new System.Collections.Generic.Dictionary<int, System.Action<GameObject>>();


        [Inject]
        private void Construct(IBundleService bundles, DiContainer container, INetworkService netService, INetworkMessageService netMessageService)
        {
            _bundleService = bundles;
            _container = container;
            _netMessageService = netMessageService;
            _netService = netService;
            spawnCallback = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Action<GameObject>>>();
            pool = new EntityPool(_bundleService, _container);
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure through OnServiceFailed and returns before
            // registering any network handlers.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, (int)ExceptionTypes.SceneServiceManager_ERROR, (int)ErrorNumbers.ERROR_SSM_SERVICE_HAS_ALREADY_BEEN_INSTANCED, string.Format("Service {0} has been instanced twice", ServiceName));
                return;
            }
            RegisterNetMessages();
            OnServiceReady(this);            
        }
        public void FinalizeInScene()
        {
            pool.Destroy();
            spawnCallback.Clear();
            spawnCallback = null;
            NetFinalize();
        }

        public bool IsEntityAvailable(string entityName)
        {
            return pool.HasObject(entityName);
        }

        public void LoadEntity(string entityName)
        {
            pool.LoadEntity(entityName, go => { });
        }

        public void GetEntity(string entityName, System.Action<GameObject> onLoad)
        {
            pool.GetPrefab(entityName, onLoad);
        }

        public GameObject Create(string entityname)
        {
            // Both Create overloads raise the creation events before returning, so event listeners
            // see the object before the caller does.
            GameObject go = pool.GetObject(entityname);
            BroadcastEvents(go);
            return go;
        }
        public GameObject Create(GameObject prefab)
        {            
            GameObject go = pool.GetObject(prefab);
            BroadcastEvents(go);
            return go;
        }

        public void Spawn(GameObject prefab, System.Action<GameObject> onLoad)
        {
            // The callback is queued before the pool is asked, so it is already in place even if
            // the pool calls OnSpawn immediately.
            RegisterCallback(prefab.name, onLoad);
            pool.GetObject(prefab, OnSpawn);
        }

        public void SafeCreate(string entityName, System.Action<GameObject> onLoad)
        {
            RegisterCallback(entityName, onLoad);
            pool.GetObject(entityName, OnSpawn);
        }

        public void Release(GameObject spawned)
        {
            pool.ReleaseObject(spawned);
        }

        void OnSpawn(GameObject spawnedGo)
        {
            BroadcastEvents(spawnedGo);
            CallCallback(spawnedGo);
        }

        void RegisterCallback(string name, System.Action<GameObject> callback)
        {   
            if (!spawnCallback.ContainsKey(name))
            {
                spawnCallback.Add(name, new System.Collections.Generic.List<System.Action<GameObject>>());
            }
            spawnCallback[name].Add(callback);
        }

        void CallCallback(GameObject spawnedGo)
        {
            // The key is the spawned name after RemoveCloneSuffix, which must match the name given
            // to RegisterCallback. With two Spawn calls for the same prefab, the first spawned
            // object goes to the first callback. The callback is dequeued, and an emptied list
            // dropped, before it runs, so a callback that spawns again queues cleanly.
            string key = spawnedGo.name.RemoveCloneSuffix();
            System.Collections.Generic.List<System.Action<GameObject>> callbacks;
            if (!spawnCallback.TryGetValue(key, out callbacks) || callbacks.Count == 0)
                return;
            System.Action<GameObject> callback = callbacks[0];
            callbacks.RemoveAt(0);
            if (callbacks.Count == 0)
                spawnCallback.Remove(key);
            callback(spawnedGo);
        }

        void BroadcastEvents(GameObject spawnedGo)
        {
            // The checks are independent: a network object also raises OnGameObjectCreation, in
            // the order network, replay, general.
            if (NetGameObjectUtils.IsRuntimeNetObject(spawnedGo)&&ObjectUtil.IsNotNull(OnNetGameObjectCreation))            
                OnNetGameObjectCreation(spawnedGo);
            
            if (GameObjectUtils.IsReplayObject(spawnedGo) && ObjectUtil.IsNotNull(OnReplayGameObjectSpawn))            
                OnReplayGameObjectSpawn(spawnedGo);
            
            if (ObjectUtil.IsNotNull(OnGameObjectCreation))
                OnGameObjectCreation(spawnedGo);

        }

        private void RegisterNetMessages()
        {
            _netMessageService.RegisterServerMessageHandler(NetMessageType.SPAWN_REQUEST, SpawnRequest);
            _netMessageService.RegisterServerMessageHandler(NetMessageType.DESTROY_REQUEST, NetDestroy);
            // Only the client handler's id is kept, so NetFinalize can unregister it.
            networkMessageId = _netMessageService.RegisterClientMessageHandler<SpawnResponseNetMessage>(NetMessageType.SPAWN_RESPONSE, SpawnResponse);             
        
        }

        /// <summary>
        /// Static, so request ids are shared by every instance and never reset. Each forwarded
        /// NetCreate takes the next value, starting at 1.
        /// </summary>
        static int requestId;
        public void NetCreate(GameObject prefab, System.Action<GameObject> onNetSpawn)
        {
            // Without a connection, or for a prefab that is not a network object, the request
            // falls back to a local Spawn. The callback then runs from OnSpawn instead of
            // SpawnResponse.
            if (!_netService.IsConnected() || !NetGameObjectUtils.IsNetGameObject(prefab))
            {
                Spawn(prefab, onNetSpawn);
                return;
            }
            requestId++;
            netSpawnCallback.Add(requestId, onNetSpawn);
            // The request carries both the prefab name and its NetworkIdentity assetId, so the
            // server can use a registered prefab or load the asset by name.
            _netMessageService.ClientSendMessageToServer(NetMessageType.SPAWN_REQUEST, new SpawnRequestNetMessage(requestId, prefab.name, prefab.GetComponent<NetworkIdentity>().assetId));

        }

        private void SpawnRequest(NetworkMessage message)
        {
            SpawnRequestNetMessage spawnRequest = message.ReadMessage<SpawnRequestNetMessage>();
            // Server side: a prefab registered for the assetId is used directly. Otherwise the
            // prefab is loaded from the bundle by name and the spawn finishes in the load
            // callback.
            GameObject registeredGo = _netService.GetRegisteredGameObject(spawnRequest.assetId);
            if (ObjectUtil.IsNotNull(registeredGo))
            {
                FinishSpawn(message.conn, registeredGo, spawnRequest.requestId);
                return;
            }
            _bundleService.LoadAsset(spawnRequest.assetName.ToBundlePrefabString(), go => { FinishSpawn(message.conn, go as GameObject, spawnRequest.requestId); });             
        }

        void FinishSpawn(NetworkConnection conn, GameObject registeredGo, int requestId)
        {
            // Instantiating through the container injects the server copy before
            // NetworkServer.Spawn replicates it.
            GameObject go = _container.InstantiatePrefab(registeredGo);
            NetworkServer.Spawn(go);
            NetworkIdentity identity = go.GetComponent<NetworkIdentity>();            
            // Authority goes to the requesting connection only for prefabs marked
            // localPlayerAuthority.
            if (identity.localPlayerAuthority)
                identity.AssignClientAuthority(conn);
            spawnedIdentities.Add(identity);
            _netMessageService.ServerSendMessageToClient(conn, NetMessageType.SPAWN_RESPONSE, new SpawnResponseNetMessage(requestId, identity.netId));
        }

        void SpawnResponse(BaseNetMessage message)
        {
            SpawnResponseNetMessage spawnResponse = message as SpawnResponseNetMessage;
            // Client side: the netId from the response locates the replicated object, which is
            // injected here before any listener or callback sees it. Each response must match a
            // pending request from this instance, because the callback is read by indexer before
            // it is removed.
            GameObject go = ClientScene.FindLocalObject(spawnResponse.instanceId);
            _container.InjectGameObject(go);
            BroadcastEvents(go);
            netSpawnCallback[spawnResponse.requestId](go);
            netSpawnCallback.Remove(spawnResponse.requestId);
        }

        public void Destroy(GameObject goToDestroy)
        {
            if (ObjectUtil.IsNull(goToDestroy))
                return;
            NetworkIdentity identity = goToDestroy.GetComponent<NetworkIdentity>();
            // Only objects with a NetworkIdentity are handled, by asking the server to destroy
            // them; other objects are left untouched.
            if (identity != null)
            {
                _netMessageService.ClientSendMessageToServer(NetMessageType.DESTROY_REQUEST, new DestroyRequestNetMessage(identity));
            }                       
        }

        public void Destroy(GameObject goToDestroy, float time)
        {
            this.StartCoroutine(DestroyDelayed(goToDestroy, time));
        }

        private System.Collections.IEnumerator DestroyDelayed(GameObject go, float time)
        {
            yield return new WaitForSeconds(time);
            // This resolves to the class's one-argument Destroy, so the delayed path also ends in
            // a network destroy request.
            Destroy(go);
        }

        private void NetDestroy(NetworkMessage netmsg)
        {
            DestroyRequestNetMessage destroyMsg = netmsg.ReadMessage<DestroyRequestNetMessage>();
            // Server side: a missing identity, or an object not found by netId, is ignored.
            if (ObjectUtil.IsNotNull(destroyMsg.identity))
            {
                GameObject go = NetworkServer.FindLocalObject(destroyMsg.identity.netId);
                if (ObjectUtil.IsNotNull(go))
                    NetworkServer.Destroy(go);

            }
        }

        public void NetFinalize()
        {
            // The client handler is removed on every peer. Only the host goes on to destroy the
            // objects it spawned for clients and clear the list.
            _netMessageService.UnRegisterClientMessageHandler(networkMessageId);
            
            if (!_netService.IsHost())
                return;

            for (int i = 0; i < spawnedIdentities.Count; i++)
            {                
                if (!ObjectUtil.IsNull(spawnedIdentities[i]))
                {
                    NetworkServer.Destroy(spawnedIdentities[i].gameObject);
                }
            }
            spawnedIdentities.Clear();
            spawnedIdentities = null;
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
