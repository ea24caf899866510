// Stand-in for UNet's connections, client, server and client scene: remote clients over sockets (Transport.cs), the host's own client an in-process loopback; messages go through NetworkWriter/NetworkReader.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;
        public PlayerController() { }
        public PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            unetView = go == null ? null : go.GetComponent<NetworkIdentity>();
            this.playerControllerId = playerControllerId;
        }
    }

    public partial class NetworkConnection : IDisposable
    {
        readonly Dictionary<short, NetworkMessageDelegate> ownHandlers = new Dictionary<short, NetworkMessageDelegate>();
        internal Dictionary<short, NetworkMessageDelegate> handlers;
        internal Dictionary<short, NetworkMessageDelegate> fallbackHandlers;
        internal NetworkConnection peer;

        public int hostId = -1;
        public int connectionId = -1;
        public bool isReady;
        public string address;
        public float lastMessageTime;
        public NetworkError lastError { get; internal set; }
        public bool isConnected { get; internal set; }
        public List<PlayerController> playerControllers { get; } = new List<PlayerController>();
        public HashSet<NetworkInstanceId> clientOwnedObjects { get; } = new HashSet<NetworkInstanceId>();

        public NetworkConnection() { handlers = ownHandlers; }

        public virtual void Initialize(string networkAddress, int networkHostId, int networkConnectionId)
        {
            address = networkAddress;
            hostId = networkHostId;
            connectionId = networkConnectionId;
        }

        public void Dispose() { }
        public void UnregisterHandler(short msgType) { handlers.Remove(msgType); }

        NetworkMessageDelegate FindHandler(short msgType)
        {
            NetworkMessageDelegate h;
            if (handlers.TryGetValue(msgType, out h)) return h;
            if (fallbackHandlers != null && fallbackHandlers.TryGetValue(msgType, out h)) return h;
            return null;
        }

        public bool InvokeHandlerNoData(short msgType) { return InvokeHandler(msgType, new NetworkReader(), Channels.DefaultReliable); }

        public bool InvokeHandler(short msgType, NetworkReader reader, int channelId)
        {
            return InvokeHandler(new NetworkMessage { msgType = msgType, conn = this, reader = reader, channelId = channelId });
        }

        public bool InvokeHandler(NetworkMessage netMsg)
        {
            NetworkMessageDelegate h = FindHandler(netMsg.msgType);
            if (h == null) return false;
            lastMessageTime = Time.realtimeSinceStartup;
            try { h(netMsg); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        public virtual bool Send(short msgType, MessageBase msg) { return SendByChannel(msgType, msg, Channels.DefaultReliable); }

        public virtual bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.StartMessage(msgType);
            if (msg != null) msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, channelId);
        }

        public virtual bool SendWriter(NetworkWriter writer, int channelId)
        {
            byte[] bytes = writer.ToArray();
            return SendBytes(bytes, bytes.Length, channelId);
        }

        public virtual bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            if (!isConnected) return false;
            if (socket != null) return SocketSend(bytes, numBytes);
            if (peer == null) return false;
            peer.TransportReceive(bytes, numBytes, channelId);
            return true;
        }

        public virtual void TransportReceive(byte[] bytes, int numBytes, int channelId)
        {
            int pos = 0;
            while (pos + 4 <= numBytes)
            {
                int size = bytes[pos] | (bytes[pos + 1] << 8);
                short msgType = (short)(bytes[pos + 2] | (bytes[pos + 3] << 8));
                if (pos + 4 + size > numBytes) break;
                InvokeHandler(msgType, new NetworkReader(bytes, pos + 4, size), channelId);
                pos += 4 + size;
            }
        }

        public virtual void Disconnect() { Disconnect(true); }

        internal void Disconnect(bool tellPeer)
        {
            if (!isConnected) return;
            NetworkConnection other = peer;
            Closed();
            if (other == null) return;
            other.Closed();
            if (tellPeer) other.InvokeHandlerNoData(MsgType.Disconnect);
        }

        internal void Closed()
        {
            CloseSocket();
            isConnected = false;
            peer = null;
            NetworkServer.Forget(this);
            if (ClientScene.readyConnection == this) ClientScene.Reset();
        }

        internal static void Pair(NetworkConnection a, NetworkConnection b)
        {
            a.peer = b;
            b.peer = a;
            a.isConnected = b.isConnected = true;
        }

        public override string ToString() { return string.Format("hostId: {0} connectionId: {1} isReady: {2}", hostId, connectionId, isReady); }
    }

    public partial class NetworkClient
    {
        static readonly List<NetworkClient> clients = new List<NetworkClient>();
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        bool connectFailed;
        public static bool active { get; private set; }
        public NetworkConnection connection { get; private set; }
        public string serverIp { get; private set; } = "";
        public int serverPort { get; private set; }
        public bool isConnected { get { return connection != null && connection.isConnected; } }

        public NetworkClient()
        {
            clients.Add(this);
            active = true;
        }

        static NetworkClient()
        {
            FrameLoop.OnFrameUpdate += UpdateClients;
            FrameLoop.OnReset += () =>
            {
                foreach (NetworkClient c in clients) c.CloseSockets();
                clients.Clear();
                active = false;
                ClientScene.Reset();
                ClientScene.ClearSpawners();
            };
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public void UnregisterHandler(short msgType) { handlers.Remove(msgType); }

        public void Connect(string serverIp, int serverPort)
        {
            this.serverIp = serverIp;
            this.serverPort = serverPort;
            NetworkConnection conn = NewConnection(serverIp);
            conn.fallbackHandlers = ClientScene.systemHandlers;
            ConnectSocket(conn, serverIp, serverPort);
        }

        internal void ConnectLocal()
        {
            NetworkConnection conn = NewConnection("localClient");
            NetworkServer.AcceptLoopback(conn);
        }

        NetworkConnection NewConnection(string address)
        {
            NetworkConnection conn = new NetworkConnection { handlers = handlers };
            conn.Initialize(address, 0, 0);
            connection = conn;
            return conn;
        }

        static void UpdateClients()
        {
            foreach (NetworkClient c in clients.ToArray())
            {
                if (c.connectFailed)
                {
                    c.connectFailed = false;
                    if (c.connection != null) c.connection.InvokeHandlerNoData(MsgType.Disconnect);
                }
                else c.PollSocket();
            }
        }

        public bool Send(short msgType, MessageBase msg) { return connection != null && connection.Send(msgType, msg); }

        public void Disconnect()
        {
            connectFailed = false;
            CloseSockets();
            if (connection != null && connection.isConnected) connection.Disconnect();
        }

        public void Shutdown()
        {
            Disconnect();
            clients.Remove(this);
            if (clients.Count == 0) active = false;
        }

        public static void ShutdownAll()
        {
            foreach (NetworkClient c in clients.ToArray()) c.Shutdown();
            clients.Clear();
            active = false;
            ClientScene.Reset();
        }
    }

    public sealed partial class NetworkServer
    {
        static readonly List<NetworkConnection> conns = new List<NetworkConnection>();
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        static int nextNetId = 1;

        static NetworkServer()
        {
            FrameLoop.OnFrameUpdate += Pump;
            FrameLoop.OnReset += () =>
            {
                CloseListener();
                foreach (NetworkConnection c in conns) if (c != null) c.CloseSocket();
                conns.Clear();
                handlers.Clear();
                NetworkIdentity.spawned.Clear();
                localConnection = null;
                active = localClientActive = false;
                listenPort = 0;
                nextNetId = 1;
            };
        }

        public static bool active { get; private set; }
        public static bool localClientActive { get; private set; }
        public static int listenPort { get; private set; }
        public static string serverBindAddress { get; private set; }
        public static bool dontListen { get; set; }
        public static NetworkConnection localConnection { get; private set; }
        public static ReadOnlyCollection<NetworkConnection> connections { get { return conns.AsReadOnly(); } }

        public static bool Listen(int serverPort) { return Listen(null, serverPort); }

        public static bool Listen(string ipAddress, int serverPort)
        {
            serverBindAddress = ipAddress;
            if (!dontListen && !OpenListener(ipAddress, serverPort)) return false;
            listenPort = serverPort;
            active = true;
            Weave();
            return true;
        }

        internal static void AcceptLoopback(NetworkConnection clientSide)
        {
            NetworkConnection serverSide = new NetworkConnection { fallbackHandlers = handlers };
            Add(serverSide, "localClient", 0);
            localConnection = serverSide;
            localClientActive = true;
            NetworkConnection.Pair(serverSide, clientSide);
            serverSide.InvokeHandlerNoData(MsgType.Connect);
            clientSide.InvokeHandlerNoData(MsgType.Connect);
        }

        /// <summary>
        /// Gives the server side of a new connection its id: 0 for the host's own client, the next free one above for a
        /// remote client.
        /// </summary>
        static void Add(NetworkConnection serverSide, string address, int firstId)
        {
            int id = firstId == 0 ? 0 : Math.Max(firstId, conns.Count);
            while (id < conns.Count && conns[id] != null) id++;
            while (conns.Count <= id) conns.Add(null);
            serverSide.Initialize(address, 0, id);
            conns[id] = serverSide;
        }

        internal static void Forget(NetworkConnection conn)
        {
            int i = conns.IndexOf(conn);
            if (i >= 0) conns[i] = null;
            if (conn == localConnection) { localConnection = null; localClientActive = false; }
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { handlers[msgType] = handler; }
        public static void UnregisterHandler(short msgType) { handlers.Remove(msgType); }

        static IEnumerable<NetworkConnection> Live()
        {
            foreach (NetworkConnection c in conns.ToArray()) if (c != null && c.isConnected) yield return c;
        }

        public static bool SendToAll(short msgType, MessageBase msg) { return SendByChannelToAll(msgType, msg, Channels.DefaultReliable); }

        public static bool SendByChannelToAll(short msgType, MessageBase msg, int channelId)
        {
            bool ok = true;
            foreach (NetworkConnection c in Live()) ok &= c.SendByChannel(msgType, msg, channelId);
            return ok;
        }

        public static void Spawn(GameObject obj) { SpawnObject(obj, null); }

        static bool SpawnObject(GameObject obj, NetworkConnection owner)
        {
            if (!active) { Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server."); return false; }
            NetworkIdentity id = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj); return false; }
            if (id.netId.IsEmpty()) id.netId = new NetworkInstanceId((uint)nextNetId++);
            NetworkIdentity.spawned[id.netId] = id;
            id.StartOnServer(owner, localClientActive);
            SendSpawn(id, null);
            return true;
        }

        public static bool SpawnObjects()
        {
            if (!active) return true;
            foreach (NetworkIdentity id in Object.FindObjectsOfType<NetworkIdentity>())
                if (id.netId.IsEmpty() && id.sceneId.Value != 0 || id.netId.IsEmpty() && !id.assetId.IsValid()) SpawnObject(id.gameObject, null);
            return true;
        }
        public static void Destroy(GameObject obj) { Remove(obj, true); }

        /// <summary>The object this server spawned under the net id, or null.</summary>
        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity id;
            return NetworkIdentity.spawned.TryGetValue(netId, out id) && id != null && id.isServer ? id.gameObject : null;
        }

        static void Remove(GameObject obj, bool destroy)
        {
            NetworkIdentity id = obj == null ? null : obj.GetComponent<NetworkIdentity>();
            if (id == null) return;
            NetworkIdentity.spawned.Remove(id.netId);
            SendDestroy(id);
            if (id.clientAuthorityOwner != null) id.clientAuthorityOwner.clientOwnedObjects.Remove(id.netId);
            id.OnNetworkDestroyed();
            if (destroy) Object.Destroy(obj); else id.ResetState();
        }

        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity id = player == null ? null : player.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.Log("AddPlayer: playerGameObject has no NetworkIdentity."); return false; }
            // The controller id is not checked in this stub, so a negative id or one already in
            // use is added again; UNet logs an error and returns false.
            conn.playerControllers.Add(new PlayerController(player, playerControllerId));
            id.SetPlayer(conn, playerControllerId);
            SetClientReady(conn);
            if (id.netId.IsEmpty() || !NetworkIdentity.spawned.ContainsKey(id.netId)) SpawnObject(player, conn);
            return true;
        }

        public static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            if (conn == null) return;
            foreach (PlayerController p in conn.playerControllers.ToArray())
                if (p.gameObject != null) Destroy(p.gameObject);
            conn.playerControllers.Clear();
            foreach (NetworkInstanceId netId in new List<NetworkInstanceId>(conn.clientOwnedObjects))
            {
                NetworkIdentity id;
                if (NetworkIdentity.spawned.TryGetValue(netId, out id) && id != null) Destroy(id.gameObject);
            }
            conn.clientOwnedObjects.Clear();
        }

        public static void SetClientReady(NetworkConnection conn)
        {
            if (conn == null || conn.isReady) return;
            conn.isReady = true;
            foreach (NetworkIdentity id in new List<NetworkIdentity>(NetworkIdentity.spawned.Values))
                if (id != null && id.isServer)
                {
                    if (conn == localConnection) id.StartOnLocalClient(ClientScene.readyConnection);
                    else SendSpawn(id, conn);
                }
        }
        public static void SetClientNotReady(NetworkConnection conn)
        {
            if (conn == null || !conn.isReady) return;
            conn.isReady = false;
            conn.Send(MsgType.NotReady, new EmptyMessage());
        }
        public static void SetAllClientsNotReady() { foreach (NetworkConnection c in Live()) SetClientNotReady(c); }

        public static void DisconnectAll()
        {
            foreach (NetworkConnection c in Live()) c.Disconnect(c != localConnection);
            conns.Clear();
            localConnection = null;
            localClientActive = false;
        }

        public static void Shutdown()
        {
            DisconnectAll();
            CloseListener();
            active = false;
            listenPort = 0;
        }

        public static void Reset()
        {
            Shutdown();
            handlers.Clear();
        }
    }

    public partial class ClientScene
    {
        static readonly List<PlayerController> players = new List<PlayerController>();
        static readonly Dictionary<NetworkHash128, GameObject> prefabTable = new Dictionary<NetworkHash128, GameObject>();

        public static List<PlayerController> localPlayers { get { return players; } }
        public static bool ready { get; private set; }
        public static NetworkConnection readyConnection { get; private set; }
        public static Dictionary<NetworkHash128, GameObject> prefabs { get { return prefabTable; } }

        public static bool Ready(NetworkConnection conn)
        {
            if (ready) { Debug.LogError("A connection has already been set as ready. There can only be one."); return false; }
            if (conn == null) { Debug.LogError("Ready() called with invalid connection object: conn=null"); return false; }
            ready = true;
            readyConnection = conn;
            conn.isReady = true;
            conn.Send(MsgType.Ready, new EmptyMessage());
            return true;
        }

        public static bool AddPlayer(short playerControllerId) { return AddPlayer(readyConnection, playerControllerId, null); }

        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId, MessageBase extraMessage)
        {
            if (readyConn == null) { Debug.LogError("Must call AddPlayer() with a connection the first time to become ready."); return false; }
            if (!ready) Ready(readyConn);
            AddPlayerMessage msg = new AddPlayerMessage { playerControllerId = playerControllerId };
            if (extraMessage != null)
            {
                NetworkWriter w = new NetworkWriter();
                extraMessage.Serialize(w);
                msg.msgData = w.ToArray();
                msg.msgSize = msg.msgData.Length;
            }
            return readyConn.Send(MsgType.AddPlayer, msg);
        }

        public static void RegisterPrefab(GameObject prefab)
        {
            NetworkIdentity id = prefab == null ? null : prefab.GetComponent<NetworkIdentity>();
            if (id == null) { Debug.LogError("Could not register '" + (prefab == null ? "null" : prefab.name) + "' since it contains no NetworkIdentity component"); return; }
            prefabTable[id.assetId] = prefab;
        }

        public static void RegisterPrefab(GameObject prefab, NetworkHash128 newAssetId)
        {
            NetworkIdentity id = prefab == null ? null : prefab.GetComponent<NetworkIdentity>();
            if (id != null) id.assetId = newAssetId;
            RegisterPrefab(prefab);
        }

        public static void ClearSpawners() { prefabTable.Clear(); }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity id;
            return NetworkIdentity.spawned.TryGetValue(netId, out id) && id != null ? id.gameObject : null;
        }

        internal static void AddLocalPlayer(PlayerController p) { players.RemoveAll(x => x.playerControllerId == p.playerControllerId); players.Add(p); }
        /// <summary>
        /// Empty in this stub, so nothing is destroyed; in UNet this destroys the objects spawned
        /// on the client.
        /// </summary>
        public static void DestroyAllClientObjects() { }

        internal static void SetNotReady() { ready = false; }

        internal static void Reset()
        {
            ready = false;
            readyConnection = null;
            players.Clear();
        }
    }
}
