// Stand-in for UNet's NetworkManager and NetworkDiscovery: host/server/client start and stop with their callbacks, discovery by UDP broadcast (Transport.cs).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public static string networkSceneName = "";

        static NetworkManager()
        {
            FrameLoop.OnReset += () => { singleton = null; networkSceneName = ""; };
        }

        [SerializeField] string m_NetworkAddress = "localhost";
        [SerializeField] int m_NetworkPort = 7777;
        [SerializeField] bool m_ServerBindToIP;
        [SerializeField] string m_ServerBindAddress = "";
        [SerializeField] string m_OnlineScene = "";
        [SerializeField] string m_OfflineScene = "";
        [SerializeField] GameObject m_PlayerPrefab;
        [SerializeField] bool m_AutoCreatePlayer = true;
        [SerializeField] List<GameObject> m_SpawnPrefabs = new List<GameObject>();
        [SerializeField] bool m_DontDestroyOnLoad = true;

        public string networkAddress { get { return m_NetworkAddress; } set { m_NetworkAddress = value; } }
        public int networkPort { get { return m_NetworkPort; } set { m_NetworkPort = value; } }
        public bool serverBindToIP { get { return m_ServerBindToIP; } set { m_ServerBindToIP = value; } }
        public string serverBindAddress { get { return m_ServerBindAddress; } set { m_ServerBindAddress = value; } }
        public string onlineScene { get { return m_OnlineScene; } set { m_OnlineScene = value; } }
        public string offlineScene { get { return m_OfflineScene; } set { m_OfflineScene = value; } }
        public GameObject playerPrefab { get { return m_PlayerPrefab; } set { m_PlayerPrefab = value; } }
        public bool autoCreatePlayer { get { return m_AutoCreatePlayer; } set { m_AutoCreatePlayer = value; } }
        public List<GameObject> spawnPrefabs { get { return m_SpawnPrefabs; } }
        public NetworkClient client;
        public bool isNetworkActive;
        public int numPlayers
        {
            get
            {
                int n = 0;
                foreach (NetworkConnection c in NetworkServer.connections) if (c != null) n += c.playerControllers.Count;
                return n;
            }
        }

        void Awake()
        {
            if (m_DontDestroyOnLoad && singleton != null && singleton != this)
            {
                Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                Destroy(gameObject);
                return;
            }
            singleton = this;
            if (m_DontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }

        public bool StartServer()
        {
            if (singleton == null) singleton = this;
            OnStartServer();
            if (!NetworkServer.Listen(serverBindToIP && !string.IsNullOrEmpty(serverBindAddress) ? serverBindAddress : null, networkPort)) return false;
            RegisterServerMessages();
            isNetworkActive = true;
            if (!string.IsNullOrEmpty(onlineScene) && onlineScene != networkSceneName) ServerChangeScene(onlineScene);
            else NetworkServer.SpawnObjects();
            return true;
        }

        void RegisterServerMessages()
        {
            NetworkServer.RegisterHandler(MsgType.Connect, m => OnServerConnect(m.conn));
            NetworkServer.RegisterHandler(MsgType.Disconnect, m => OnServerDisconnect(m.conn));
            NetworkServer.RegisterHandler(MsgType.Ready, m => OnServerReady(m.conn));
            NetworkServer.RegisterHandler(MsgType.AddPlayer, m =>
            {
                AddPlayerMessage msg = m.ReadMessage<AddPlayerMessage>();
                if (msg.msgSize > 0) OnServerAddPlayer(m.conn, msg.playerControllerId, new NetworkReader(msg.msgData));
                else OnServerAddPlayer(m.conn, msg.playerControllerId);
            });
            NetworkServer.RegisterHandler(MsgType.RemovePlayer, m =>
            {
                short id = (short)m.ReadMessage<IntegerMessage>().value;
                PlayerController p = m.conn.playerControllers.Find(x => x.playerControllerId == id);
                if (p != null) { OnServerRemovePlayer(m.conn, p); m.conn.playerControllers.Remove(p); }
            });
            NetworkServer.RegisterHandler(MsgType.Error, m => OnServerError(m.conn, m.ReadMessage<ErrorMessage>().errorCode));
        }

        void RegisterClientMessages(NetworkClient c)
        {
            c.RegisterHandler(MsgType.Connect, m => OnClientConnect(m.conn));
            c.RegisterHandler(MsgType.Disconnect, m =>
            {
                if (m.conn.lastError != NetworkError.Ok && m.conn.lastError != NetworkError.Timeout) OnClientError(m.conn, (int)m.conn.lastError);
                OnClientDisconnect(m.conn);
            });
            c.RegisterHandler(MsgType.NotReady, m => { ClientScene.SetNotReady(); OnClientNotReady(m.conn); });
            c.RegisterHandler(MsgType.Error, m => OnClientError(m.conn, m.ReadMessage<ErrorMessage>().errorCode));
            c.RegisterHandler(MsgType.Scene, m => OnClientSceneChanged(m.conn));
        }

        public NetworkClient StartClient()
        {
            if (singleton == null) singleton = this;
            isNetworkActive = true;
            client = new NetworkClient();
            RegisterClientMessages(client);
            foreach (GameObject prefab in spawnPrefabs) if (prefab != null) ClientScene.RegisterPrefab(prefab);
            if (playerPrefab != null) ClientScene.RegisterPrefab(playerPrefab);
            OnStartClient(client);
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public virtual NetworkClient StartHost()
        {
            OnStartHost();
            if (!StartServer()) return null;
            client = new NetworkClient();
            RegisterClientMessages(client);
            OnStartClient(client);
            client.ConnectLocal();
            return client;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
            if (!string.IsNullOrEmpty(offlineScene)) ServerChangeScene(offlineScene);
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                NetworkClient c = client;
                client = null;
                c.Shutdown();
            }
            ClientScene.DestroyAllClientObjects();
            isNetworkActive = NetworkServer.active;
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName)) { Debug.LogError("ServerChangeScene empty scene name"); return; }
            NetworkServer.SetAllClientsNotReady();
            networkSceneName = newSceneName;
            AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(newSceneName);
            if (op == null) return;
            if (op.isDone) FinishLoadScene(newSceneName);
            else op.completed += _ => FinishLoadScene(newSceneName);
        }

        void FinishLoadScene(string sceneName)
        {
            if (!NetworkServer.active) return;
            OnServerSceneChanged(sceneName);
            NetworkServer.SpawnObjects();
            // This stub sends the scene message only after the server has finished loading and
            // spawning. UNet sends it as soon as the load begins, so clients load the scene
            // alongside the server.
            NetworkServer.SendToAll(MsgType.Scene, new StringMessage(sceneName));
        }

        public static void Shutdown()
        {
            if (singleton == null) return;
            NetworkServer.Shutdown();
            NetworkClient.ShutdownAll();
            singleton = null;
        }

        public virtual void OnServerConnect(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { NetworkServer.DestroyPlayersForConnection(conn); }
        public virtual void OnServerReady(NetworkConnection conn) { NetworkServer.SetClientReady(conn); }
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId, NetworkReader extraMessageReader) { OnServerAddPlayer(conn, playerControllerId); }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null) { Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object."); return; }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null) { Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab."); return; }
            GameObject player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        public virtual void OnServerRemovePlayer(NetworkConnection conn, PlayerController player)
        {
            if (player.gameObject != null) NetworkServer.Destroy(player.gameObject);
        }

        public virtual void OnServerError(NetworkConnection conn, int errorCode) { }
        public virtual void OnServerSceneChanged(string sceneName) { }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (!string.IsNullOrEmpty(onlineScene) && onlineScene != networkSceneName) return;
            ClientScene.Ready(conn);
            if (autoCreatePlayer) ClientScene.AddPlayer(0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
        public virtual void OnClientNotReady(NetworkConnection conn) { }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            if (!ClientScene.ready) ClientScene.Ready(conn);
            if (autoCreatePlayer && ClientScene.localPlayers.Count == 0) ClientScene.AddPlayer(0);
        }

        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }

    public struct NetworkBroadcastResult
    {
        public string serverAddress;
        public byte[] broadcastData;
    }

    public partial class NetworkDiscovery : MonoBehaviour
    {
        static readonly List<NetworkDiscovery> started = new List<NetworkDiscovery>();
        float lastBroadcast = float.NegativeInfinity;

        [SerializeField] int m_BroadcastPort = 47777;
        [SerializeField] int m_BroadcastKey = 2222;
        [SerializeField] int m_BroadcastVersion = 1;
        [SerializeField] int m_BroadcastSubVersion = 1;
        [SerializeField] int m_BroadcastInterval = 1000;
        [SerializeField] string m_BroadcastData = "HELLO";

        public int broadcastPort { get { return m_BroadcastPort; } set { m_BroadcastPort = value; } }
        public int broadcastKey { get { return m_BroadcastKey; } set { m_BroadcastKey = value; } }
        public int broadcastVersion { get { return m_BroadcastVersion; } set { m_BroadcastVersion = value; } }
        public int broadcastSubVersion { get { return m_BroadcastSubVersion; } set { m_BroadcastSubVersion = value; } }
        public int broadcastInterval { get { return m_BroadcastInterval; } set { m_BroadcastInterval = value; } }
        public string broadcastData { get { return m_BroadcastData; } set { m_BroadcastData = value; } }
        public int hostId { get; set; } = -1;
        public bool running { get { return started.Contains(this); } }
        public bool isServer { get; set; }
        public bool isClient { get; set; }
        public Dictionary<string, NetworkBroadcastResult> broadcastsReceived { get; private set; }

        static NetworkDiscovery()
        {
            FrameLoop.OnFrameUpdate += Pump;
            FrameLoop.OnReset += () =>
            {
                foreach (NetworkDiscovery d in started) d.CloseSocket();
                started.Clear();
            };
        }

        public bool Initialize()
        {
            if (m_BroadcastData.Length >= 1024) { Debug.LogError("NetworkDiscovery Initialize - data too large. max is 1024"); return false; }
            // This stub's Initialize sets hostId to 0, and the start calls refuse to run while it
            // is -1. In UNet, Initialize leaves hostId at -1 until a start call opens a host, and
            // a start with hostId already set is refused.
            hostId = 0;
            return true;
        }

        public bool StartAsServer()
        {
            if (hostId == -1 || started.Contains(this) || !OpenSocket(false)) return false;
            isServer = true;
            started.Add(this);
            return true;
        }

        public bool StartAsClient()
        {
            if (hostId == -1 || started.Contains(this) || !OpenSocket(true)) return false;
            isClient = true;
            broadcastsReceived = new Dictionary<string, NetworkBroadcastResult>();
            started.Add(this);
            return true;
        }

        public void StopBroadcast()
        {
            started.Remove(this);
            CloseSocket();
            hostId = -1;
            isServer = isClient = false;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        static void Pump()
        {
            float now = Time.time;
            foreach (NetworkDiscovery d in started.ToArray())
            {
                if (d == null) { started.Remove(d); d.CloseSocket(); continue; }
                if (d.isClient) d.Receive();
                if (!d.isServer || now - d.lastBroadcast < d.broadcastInterval / 1000f) continue;
                d.lastBroadcast = now;
                d.Broadcast();
            }
        }
    }
}
