/*
 * Runs the simulator's UNet networking as a NetworkManager that is also a global service.
 * GlobalInitialization reads the network mode and port from configuration and opens a UDP
 * listener. It must run before StartNetwork, StartDiscovery or SendUdpMessage, which depend on the
 * mode and address it sets. StartNetwork loads the queued spawnable prefabs through the bundle
 * service and registers them with ClientScene before it starts a host or a client. LAN discovery
 * broadcasts a fixed-width description of this node, and received sessions are kept in Sessions,
 * where a periodic coroutine expires them. UNet server and client callbacks are logged and passed
 * on as events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    /// <summary>
    /// Main NetManager component for the simulator.
    /// It handles onClient Connect/Disconnect
    /// </summary>
    public class SimNetworkManager : NetworkManager, INetworkService
    {
        /// <summary>
        /// UDP ports, separate from the UNet game port: a client listens on PIPortUdp and sends to
        /// SimPortUdp, and any other mode does the reverse, so the two sides reach each other
        /// crosswise.
        /// </summary>
        private const int PIPortUdp = 7779;
        private const int SimPortUdp = 7778;

        public event ConnectionAction OnServerAddedPlayer;

        /// <summary>
        /// The base handling runs first, and then the connection is logged and handed to
        /// OnServerConnected subscribers.
        /// </summary>
        public override void OnServerConnect(NetworkConnection conn)
        {
            base.OnServerConnect(conn);
            Debug.Log(string.Format("Client Connected -> Conx [{0}]", conn.address));
            if (ObjectUtil.IsNotNull(OnServerConnected))
            {
                OnServerConnected(conn);
            }
        }

        /// <summary>
        /// A server-side disconnect raises OnClientDisconnected, the same event OnClientDisconnect
        /// raises on the client side, so its subscribers get both kinds.
        /// </summary>
        public override void OnServerDisconnect(NetworkConnection conn)
        {
            base.OnServerDisconnect(conn);

            if (ObjectUtil.IsNotNull(OnClientDisconnected))
            {
                OnClientDisconnected(conn);
            }
        }


        public override void OnServerReady(NetworkConnection conn)
        {
            base.OnServerReady(conn);
        }


        /// <summary>
        /// The base call runs before OnServerAddedPlayer is raised with the connection;
        /// playerControllerId is only logged.
        /// </summary>
        public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            base.OnServerAddPlayer(conn, playerControllerId);
            Debug.Log(string.Format("OnServerAddPlayer [{0}] in address [{1}] ", playerControllerId, conn.address));
            if (ObjectUtil.IsNotNull(OnServerAddedPlayer))
            {
                OnServerAddedPlayer(conn);
            }
        }


        public override void OnServerRemovePlayer(NetworkConnection conn, PlayerController player)
        {
            base.OnServerRemovePlayer(conn, player);
            // The hash code of the player's GameObject tells player instances apart in the log.
            Debug.Log(string.Format("OnServerRemovePlayer [{0} code {1}] in address [{2}] ", player.playerControllerId,
                player.gameObject.GetHashCode(), conn.address));
        }

        
        public override void ServerChangeScene(string newSceneName)
        {
            base.ServerChangeScene(newSceneName);
            Debug.Log("ServerChangeScene " + newSceneName);
        }


        public override void OnServerSceneChanged(string sceneName)
        {
            base.OnServerSceneChanged(sceneName);
            Debug.Log("OnServerSceneChanged " + sceneName);
        }


        public override void OnServerError(NetworkConnection conn, int errorCode)
        {
            base.OnServerError(conn,errorCode);
            // Server errors use group 37, code 999, the same pair GlobalInitialization uses for
            // its failures; the UNet error code goes only into the message text.
            _errorHandler.RaiseError(37, 999,
                string.Format("On Server Error {0} for connection {1}", errorCode, conn.address));
        }

        public void SpawnSceneObjects()
        {
            // NetworkServer.SpawnObjects spawns the scene's NetworkIdentity objects and needs an
            // active server, so call it after the host has started.
            NetworkServer.SpawnObjects();
        }

        public event Action OnHostStarted;

        public event Action OnHostStopped;

        public override void OnStartHost()
        {
            base.OnStartHost();
            Debug.Log("Host Started");
            if (ObjectUtil.IsNotNull(OnHostStarted))
                OnHostStarted();
        }

        public override void OnStopHost()
        {
            base.OnStopHost();
            Debug.Log("Host Stopped");
            if (ObjectUtil.IsNotNull(OnHostStopped))
                OnHostStopped();
        }

        #region UDP

        public event Action<string, string> OnUdpMessageReceived;

        /// <summary>
        /// Must run after SetNetworkInfo. Only the client mode selects the PI port; any other mode
        /// listens on the simulator port.
        /// </summary>
        private void InitUdpCommunication()
        {
            int port = IsClient() ? PIPortUdp : SimPortUdp   ;
            udpClient = new UDPClient();
            udpClient.StartListener(port);
            udpClient.OnMessageReceived += Receive;
        }

        /// <summary>
        /// Detaches Receive before closing and then drops the reference; a later
        /// InitUdpCommunication creates a new client.
        /// </summary>
        private void CloseUdpCommunication()
        {
            udpClient.OnMessageReceived -= Receive;
            udpClient.Close();
            udpClient = null;
        }

        /// <summary>
        /// Sends on the port opposite the one this node listens on and prefixes the local IP, so
        /// Receive on the other side can report the sender.
        /// </summary>
        public void SendUdpMessage(string message, string ip)
        {
            int port = IsClient() ? SimPortUdp : PIPortUdp ;
            
            // Wire format is "<local ip>;<message>".
            message = string.Format("{0};{1}", NetUtils.GetLocalIPAddress(), message);
            udpClient.SendMessage(message, ip, port);
        }

        /// <summary>
        /// Splits on ';' and raises OnUdpMessageReceived(message, sender IP): for "ip;START",
        /// parts[0] is "ip" and parts[1] is "START". Only the text up to the next ';' reaches
        /// subscribers.
        /// </summary>
        private void Receive(string text)
        {
            string[] messageParts = text.Split(';');
            if (ObjectUtil.IsNotNull(OnUdpMessageReceived))
                OnUdpMessageReceived(messageParts[1], messageParts[0]);
        }

        #endregion

        #region INetworkService

        public bool IsClientReady { get; set; }

        public event ConnectionAction OnClientConnected;

        public event ConnectionAction OnClientDisconnected;

        public event ConnectionAction OnServerConnected;

        public NetworkClient Client
        {
            get { return client; }
        }

        public NetworkConnection Connection { get; set; }

        public override void OnClientConnect(NetworkConnection conn)
        {
            base.OnClientConnect(conn);
            // Stored so that IsConnected reports true until OnClientDisconnect clears it.
            Connection = conn;
            Debug.Log(string.Format("Client Connected -> Conx [{0}]", conn.address));
            if (ObjectUtil.IsNotNull(OnClientConnected))
                OnClientConnected(conn);
        }


        public override void OnClientNotReady(NetworkConnection conn)
        {
            base.OnClientNotReady(conn);
            Debug.Log(string.Format("OnClientNotReady -> Conx [{0}]", conn.address));
            
        }

        /// <summary>
        /// The order matters. Handler 1000 is unregistered and Connection cleared first, then
        /// subscribers are told, the connection's players are destroyed, and the FSM gets
        /// gDisconnected last.
        /// </summary>
        public override void OnClientDisconnect(NetworkConnection conn)
        {
            base.OnClientDisconnect(conn);
            Debug.Log(string.Format("OnClientDisconnect [{0}]", conn.address));
            conn.UnregisterHandler(1000);
            Connection = null;
            
            if (ObjectUtil.IsNotNull(OnClientDisconnected))
                OnClientDisconnected(conn);
            NetworkServer.DestroyPlayersForConnection(conn);
            _productFactory.GetSimulatorFsm().GetComponent<PlayMakerFSM>().Fsm.Event("gDisconnected");
        }

        public override void OnClientError(NetworkConnection conn, int errorCode)
        {
            base.OnClientError(conn,errorCode);
            Debug.Log(string.Format("OnClientError -> Conx [{0}] ErrorCode [{1}]", conn.address,errorCode));
        }

        public override void OnClientSceneChanged(NetworkConnection conn)
        {
            base.OnClientSceneChanged(conn);
            Debug.Log(string.Format("OnClientSceneChanged [{0}]", conn.address));
        }

        public override void OnStartClient(NetworkClient client)
        {
            base.OnStartClient(client);
            // The client or its connection can be null at this point, so the log falls back to a
            // fixed text.
            if (client != null && client.connection != null)
            {
                Debug.Log(string.Format("Started Client [{0}]", client.connection.address));
            }
            else
            {
                Debug.Log("Started Client [Conex null]");
            }
        }


        public override void OnStopClient()
        {
            base.OnStopClient();
            Debug.Log("OnStopClient");
            // Marks the client as stopped so StopNetwork does not call StopClient a second time;
            // the client path of StartNetwork clears the mark.
            _clientHasBeenStoped = true;
        }

        public bool IsConnected()
        {
            return ObjectUtil.IsNotNull(Connection);
        }

        

        /// <summary>
        /// Set by OnStopClient and cleared when StartNetwork starts a client.
        /// </summary>
        private bool _clientHasBeenStoped;

        public void SetClientReady()
        {
            // Client is NetworkManager.client, which exists only after StartClient or StartHost,
            // so call this after the network has started.
            ClientScene.Ready(Client.connection);
        }
        #endregion

        /// <summary>
        /// Queues a GameObject to be registered as a prefab at the next StartNetwork. Returns false
        /// and queues nothing when NetGameObjectUtils.IsRuntimeNetObject rejects it, and returns
        /// true both when the object is added and when it was already queued.
        /// </summary>
        public bool RegisterSpawnableObject(GameObject go)
        {
            if (!NetGameObjectUtils.IsRuntimeNetObject(go))
            {
                return false;
            }

            if (!gameObjectsToRegister.Contains(go))
            {
                gameObjectsToRegister.Add(go);
            }
            return true;
        }


        /// <summary>
        /// Stores the start method and asks the bundle service for the queued objects by their
        /// bundle prefab names, so the network starts only from OnLoadedFromBundle. A second call
        /// before that callback replaces the stored start method.
        /// </summary>
        private void RegisterGameObjects(Func<NetworkClient> onRegistered)
        {
            onRegisteredCallback = onRegistered;
            string[] bundleNames = gameObjectsToRegister.Select(go => go.name.ToBundlePrefabString()).ToArray();
            _bundleService.LoadAssets(bundleNames, OnLoadedFromBundle);
        }

        /// <summary>
        /// Registers each loaded object with ClientScene under an asset id parsed from its name, so
        /// object names must be NetworkHash128 hex strings. Null entries are skipped. The queue is
        /// then cleared, and the stored start method is called once and dropped.
        /// </summary>
        void OnLoadedFromBundle(Object[] bundleObjects)
        {
            foreach (Object o in bundleObjects)
            {
                if (ObjectUtil.IsNull(o))
                {
                    continue;
                }

                GameObject go = o as GameObject;

                gameObjectsToRegister.Remove(go);
                if (!spawnPrefabs.Contains(go))
                    spawnPrefabs.Add(go);

                ClientScene.RegisterPrefab(go, NetworkHash128.Parse(o.name));
            }

            // Queued objects still left after the loaded ones are added and registered themselves
            // under their own names, unless spawnPrefabs already holds them.
            foreach (GameObject go in gameObjectsToRegister)
            {
                if (!spawnPrefabs.Contains(go))
                {
                    spawnPrefabs.Add(go);
                    ClientScene.RegisterPrefab(go, NetworkHash128.Parse(go.name));
                }
            }

            gameObjectsToRegister.Clear();
            onRegisteredCallback();
            onRegisteredCallback = null;
        }

        public event SimulatorSessionReceived OnSimulationSessionReceived;

        public event SimulatorSessionDeleted OnSimulationSessionDeleted;
        

        #region Service

        public event ServiceReady OnServiceReady;

        public event ServiceInitializationFailed OnServiceFailed;

        public event ConnectionAction OnServerConnectedClient;

        /// <summary>
        /// Discovered sessions, keyed by Address and Port concatenated as strings; Awake creates
        /// the dictionary.
        /// </summary>
        public Dictionary<string, SimulatorNetSession> Sessions { get; private set; }

        public string ServiceName
        {
            // A fixed name that the orchestrator uses in its log lines and progress events.
            get { return "TellaDor.Services.INetworkService"; }
        }

        public bool IsServiceReady
        {
            get { return _IsServiceReady; }
            private set { _IsServiceReady = value; }
        }

        public NETWORK_MODE NetworkMode
        {
            get { return _networkMode; }
        }

        
        /// <summary>
        /// Zenject method injection; the five services are stored for use by the other members.
        /// </summary>
        [Inject]
        void ResolveDependencies(IConfiguration configuration, ICoroutineService coroutineService, FsmFactory productFactory, IErrorHandler errorHandler, IBundleService bs)
        {
            _configuration = configuration;
            _productFactory = productFactory;
            _coroutineService = coroutineService;
            _errorHandler = errorHandler;
            _bundleService = bs;
        }

        public void GlobalInitialization()
        {
            // SetNetworkInfo must run before InitUdpCommunication because the UDP port depends on
            // the mode it reads. Any exception, such as an unknown mode name, leaves the ready
            // flag unset and is reported synchronously through OnServiceFailed with group 37, code
            // 999 and the exception message.
            try
            {
                SetNetworkInfo();
                InitUdpCommunication();
                IsServiceReady = true;
                if (OnServiceReady != null)
                    OnServiceReady(this);
            }
            catch (Exception ex)
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, 37, 999, ex.Message);
            }
        }

        
        
        /// <summary>
        /// Runs once until StopDiscovery. The broadcast data has five ':'-separated fields padded
        /// on the right to 20, 5, 30, 20 and 120 characters, 199 characters in all when no value is
        /// longer; PadRight never shortens, so a longer value widens its field. networkAddress is
        /// reset to the local IP here, replacing any address set by SetSimulationAddress.
        /// </summary>
        public void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber)
        {
            if (discoveryStarted)
            {
                return;
            }

            networkAddress = NetUtils.GetLocalIPAddress();
            networkDiscovery.broadcastData =
                string.Format("{0}:{1}:{2}:{3}:{4}", networkAddress.PadRight(20, ' '), networkPort.ToString().PadRight(5, ' '),
                    discoveryName.PadRight(30, ' '), discoveryStatus.PadRight(20, ' '), serialNumber.PadRight(120, ' '));

            Debug.Log(string.Format("Starting discovery with discovery message [{0}]",
                networkDiscovery.broadcastData));
            
            networkDiscovery.Initialize();
            
            // A client listens for broadcasts, while a host or any other mode broadcasts.
            if (_networkMode == NETWORK_MODE.CLIENT)
                networkDiscovery.StartAsClient();
            else
                networkDiscovery.StartAsServer();

            discoveryStarted = true;
            // The expiry loop runs on the coroutine service and ends once discovery is stopped.
            _coroutineService.StartCoroutine(this,CheckActiveSessions());
            
        }


        /// <summary>
        /// Periodic check on the currently on session broadcast and remove it if it has not been receive since a time
        /// </summary>
        IEnumerator<float> CheckActiveSessions()
        {
            do
            {
                // Works on a copy of the values so sessions can be removed from the dictionary
                // during the pass.
                var sessions = Sessions.Values.ToList();
                var removeSessions = new List<SimulatorNetSession>();
                
                for (var i = 0 ; i < sessions.Count ;i++)
                {
                    var currentTime = Time.time;
                    // broadcastInterval is in milliseconds, so a session is stale once more than
                    // one interval has passed since it was last seen. With 1000 ms and a last time
                    // stamp of 10.0 s, any check after 11.0 s removes it.
                    if (sessions[i].LastTimeStamp + networkDiscovery.broadcastInterval/1000f < currentTime 
                    )
                    {
                     removeSessions.Add(sessions[i]);   
                    }
                }

                if (removeSessions.Count > 0)
                {
                    for (int i = 0; i < removeSessions.Count; i++)
                    {
                        // Uses the same Address + Port key that AddSimulationSession builds;
                        // subscribers are told only the address.
                        Sessions.Remove(removeSessions[i].Address + removeSessions[i].Port);

                        if (OnSimulationSessionDeleted != null)
                            OnSimulationSessionDeleted(removeSessions[i].Address);
                    }
                }
               
                // Checks are spaced by this wait, so a stale session can stay listed for up to
                // that long past its limit; the loop exits after the wait that follows
                // StopDiscovery.
                yield return CoroutineUtils.WaitForSeconds(2);
            } while (discoveryStarted);
        }


        /// <summary>
        /// Clears Sessions without raising OnSimulationSessionDeleted, and the expiry loop ends at
        /// its next condition check.
        /// </summary>
        public void StopDiscovery()
        {
            Debug.Log("Stop discovery");
            if (discoveryStarted)
            {
                discoveryStarted = false;
                Sessions.Clear();
                networkDiscovery.StopBroadcast();
            }
        }

        /// <summary>
        /// Adds or refreshes a session. Only a new key is logged, but every call resets the time
        /// stamp, replaces the entry and sends subscribers the session along with the whole
        /// dictionary.
        /// </summary>
        public void AddSimulationSession(SimulatorNetSession netSession)
        {
            var key = netSession.Address + netSession.Port;
            if (!Sessions.ContainsKey(key))
                Debug.Log(string.Format("Added simulator session [{0}]", netSession));
            netSession.LastTimeStamp = Time.time;
            Sessions[key] = netSession;

            if (ObjectUtil.IsNotNull(OnSimulationSessionReceived))
                OnSimulationSessionReceived(netSession, Sessions);
        }

        public void StartNetwork()
        {
            StartNetwork(_networkMode);
        }

        /// <summary>
        /// Branches on the configured _networkMode. The host path binds the server to
        /// networkAddress, and any other mode starts a client after clearing the stopped mark. In
        /// both cases the start runs only after prefab registration completes.
        /// </summary>
        public void StartNetwork(NETWORK_MODE mode)
        {
            
            if(_networkMode == NETWORK_MODE.HOST)
            {
                Debug.Log("StartNetwork -> Starting HOST node");
                serverBindToIP = true;
                serverBindAddress = networkAddress;
                RegisterGameObjects(StartHost);
            }
            else
            {
                Debug.Log(string.Format("StartNetwork -> Starting CLIENT node [{0}]", networkAddress));
                _clientHasBeenStoped = false;
                RegisterGameObjects(StartClient);
            }
        }

        
        
        /// <summary>
        /// The client path skips StopClient once OnStopClient has run. In both paths CleanUp then
        /// runs as a MonoBehaviour coroutine.
        /// </summary>
        public void StopNetwork()
        {
            if(_networkMode == NETWORK_MODE.HOST)
            {
                Debug.Log("StopNetwork -> Stop HOST node");
                StopHost();
            }
            else
            {
                Debug.Log("StopNetwork -> Stop CLIENT node");
                if (!_clientHasBeenStoped)
                    StopClient();                   
            }
            StartCoroutine(CleanUp());
        }

        public void SetSimulationAddress(string host, string port)
        {
            // int.Parse throws on a non-numeric port before networkAddress is set, so a failed
            // call changes neither value.
            networkPort = int.Parse(port);
            networkAddress = host;
        }

        public void SetSimulationScene(string scene)
        {
            // onlineScene is the scene UNet switches to once the network starts.
            onlineScene = scene;
        }

        #endregion

        #region class variables

        /// <summary>
        /// A Configuration_NetMode value that names no NETWORK_MODE member makes Enum.Parse throw,
        /// which ends in GlobalInitialization's failure path. A missing or non-numeric
        /// Configuration_NetPort falls back to port 7777.
        /// </summary>
        private void SetNetworkInfo()
        {
            string net;
            _configuration.TryGetValue("Configuration_NetMode", out net);
            // run on caps to prevent fails
            var mode = net.ToUpper();
            _networkMode = (NETWORK_MODE) Enum.Parse(typeof(NETWORK_MODE), mode);
            networkAddress = NetUtils.GetLocalIPAddress();

            string tmpnp;
            _configuration.TryGetValue("Configuration_NetPort", out tmpnp);
            int np;
            if(int.TryParse(tmpnp, out np))
                networkPort = np;
            else
            {
                networkPort = 7777;
            }

            Debug.Log(string.Format("NetworkManager set address to [{0}:{1}]", networkAddress, networkPort));
        }
        
        public bool IsClient()
        {
            return NetworkMode.Equals(NETWORK_MODE.CLIENT);
        }

        public bool IsHost()
        {
            return NetworkMode.Equals(NETWORK_MODE.HOST);
        }
        
        /// <summary>
        /// Returns the first spawn prefab whose NetworkIdentity asset id equals id, or null if none
        /// matches.
        /// </summary>
        public GameObject GetRegisteredGameObject(NetworkHash128 id)
        {
            return spawnPrefabs.FirstOrDefault(p => p.GetComponent<NetworkIdentity>().assetId.Equals(id));
        }


        /// <summary>
        /// NetworkIdentity.name is the name of its GameObject, so this matches prefabs by
        /// GameObject name and returns null if none matches.
        /// </summary>
        public GameObject GetRegisteredGameObject(string name)
        {
            return spawnPrefabs.FirstOrDefault(p => p.GetComponent<NetworkIdentity>().name.Equals(name));
        }

        /// <summary>
        /// Unity calls this Awake instead of NetworkManager's non-public one, so the base method is
        /// found by reflection and invoked after Sessions and networkDiscovery are set.
        /// NetworkDiscovery must sit on the same GameObject.
        /// </summary>
        void Awake()
        {
            Sessions = new Dictionary<string, SimulatorNetSession>(3);
            networkDiscovery = GetComponent<NetworkDiscovery>();
            var method = typeof(NetworkManager).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null)
                method.Invoke(this, null);
        }

        void OnDestroy()
        {
            // Closes the UDP listener, and then NetworkManager.Shutdown shuts down UNet as a
            // whole.
            CloseUdpCommunication();
            NetworkManager.Shutdown();
        }

        /// <summary>
        /// Waits a frame and collects garbage, then waits for Resources.UnloadUnusedAssets to
        /// finish. It collects again to free what the unload released and waits one more frame.
        /// </summary>
        IEnumerator CleanUp()
        {
            // Unload unused assets
            yield return null;
            GC.Collect();
            yield return Resources.UnloadUnusedAssets();
            GC.Collect();
            yield return null;
        }

        #endregion

        #region class private objects

        #region Injected Services

        private IBundleService _bundleService;
        /// <summary>
        /// Objects queued by RegisterSpawnableObject until the next StartNetwork registers them.
        /// </summary>
        private readonly List<GameObject> gameObjectsToRegister = new List<GameObject>();
        /// <summary>
        /// The start method, StartHost or StartClient, that runs once bundle loading finishes.
        /// </summary>
        private Func<NetworkClient> onRegisteredCallback;
        private NetworkDiscovery networkDiscovery;
        private IConfiguration _configuration;
        private IErrorHandler _errorHandler;
        private NETWORK_MODE _networkMode;
        private ICoroutineService _coroutineService;
        private bool _IsServiceReady;
        private UDPClient udpClient;
        /// <summary>
        /// True between StartDiscovery and StopDiscovery; it blocks a second start and keeps the
        /// expiry loop running.
        /// </summary>
        private bool discoveryStarted;
        #endregion

        private FsmFactory _productFactory;

        #endregion
    }
}
