// Stand-in for UNet's NetworkIdentity, NetworkBehaviour and transform sync components: ids, authority and the start/stop callbacks.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour, ISerializationCallbackReceiver
    {
        internal static readonly Dictionary<NetworkInstanceId, NetworkIdentity> spawned = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        readonly List<NetworkConnection> observerList = new List<NetworkConnection>();

        [SerializeField] bool m_ServerOnly;
        [SerializeField] bool m_LocalPlayerAuthority;

        public NetworkInstanceId netId { get; internal set; }
        public NetworkSceneId sceneId { get; internal set; }
        public NetworkHash128 assetId { get; internal set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }
        public bool isLocalPlayer { get; private set; }
        public bool hasAuthority { get; private set; }
        public bool serverOnly { get { return m_ServerOnly; } set { m_ServerOnly = value; } }
        public bool localPlayerAuthority { get { return m_LocalPlayerAuthority; } set { m_LocalPlayerAuthority = value; } }
        public short playerControllerId { get; private set; } = -1;
        public NetworkConnection connectionToClient { get; private set; }
        public NetworkConnection connectionToServer { get; private set; }
        public NetworkConnection clientAuthorityOwner { get; private set; }
        public ReadOnlyCollection<NetworkConnection> observers { get { return observerList.AsReadOnly(); } }

        public void ForceSceneId(int newSceneId) { sceneId = new NetworkSceneId((uint)newSceneId); }
        public void RebuildObservers(bool initialize) { }

        NetworkBehaviour[] Behaviours() { return GetComponents<NetworkBehaviour>(); }

        static void Each(NetworkBehaviour[] list, Action<NetworkBehaviour> call)
        {
            foreach (NetworkBehaviour b in list)
            {
                try { call(b); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal void StartOnServer(NetworkConnection owner, bool hostClient)
        {
            isServer = true;
            isClient = hostClient;
            if (hostClient) connectionToServer = ClientScene.readyConnection;
            if (owner != null)
            {
                clientAuthorityOwner = owner;
                connectionToClient = owner;
                owner.clientOwnedObjects.Add(netId);
            }
            hasAuthority = owner == null ? !localPlayerAuthority : owner == NetworkServer.localConnection;
            observerList.Clear();
            foreach (NetworkConnection c in NetworkServer.connections) if (c != null && c.isReady) observerList.Add(c);
            NetworkBehaviour[] list = Behaviours();
            Each(list, b => b.OnStartServer());
            if (isClient) Each(list, b => { b.PreStartClient(); b.OnStartClient(); });
            if (hasAuthority) Each(list, b => b.OnStartAuthority());
            if (isLocalPlayer) Each(list, b => b.OnStartLocalPlayer());
        }

        internal void StartOnLocalClient(NetworkConnection toServer)
        {
            if (isClient) return;
            isClient = true;
            connectionToServer = toServer;
            Each(Behaviours(), b => { b.PreStartClient(); b.OnStartClient(); });
        }

        /// <summary>The object that a remote client made from the server's spawn message.</summary>
        internal void StartOnRemoteClient(NetworkConnection toServer)
        {
            isClient = true;
            connectionToServer = toServer;
            Each(Behaviours(), b => { b.PreStartClient(); b.OnStartClient(); });
        }

        internal void SetPlayer(NetworkConnection conn, short controllerId)
        {
            playerControllerId = controllerId;
            connectionToClient = conn;
            if (conn == null || conn != NetworkServer.localConnection) return;
            isLocalPlayer = true;
            ClientScene.AddLocalPlayer(new PlayerController(gameObject, controllerId));
            if (isServer && !netId.IsEmpty())
            {
                NetworkBehaviour[] list = Behaviours();
                if (!hasAuthority) { hasAuthority = true; Each(list, b => b.OnStartAuthority()); }
                Each(list, b => b.OnStartLocalPlayer());
            }
        }

        public bool AssignClientAuthority(NetworkConnection conn)
        {
            if (!isServer) { Debug.LogError("AssignClientAuthority can only be call on the server for spawned objects."); return false; }
            if (!localPlayerAuthority) { Debug.LogError("AssignClientAuthority can only be used for NetworkIdentity component with LocalPlayerAuthority set."); return false; }
            if (clientAuthorityOwner != null && conn != clientAuthorityOwner) { Debug.LogError("AssignClientAuthority for " + gameObject + " already has an owner. Use RemoveClientAuthority() first."); return false; }
            if (conn == null) { Debug.LogError("AssignClientAuthority for " + gameObject + " owner cannot be null. Use RemoveClientAuthority() instead."); return false; }
            clientAuthorityOwner = conn;
            conn.clientOwnedObjects.Add(netId);
            if (conn == NetworkServer.localConnection && !hasAuthority)
            {
                hasAuthority = true;
                Each(Behaviours(), b => b.OnStartAuthority());
            }
            return true;
        }

        public bool RemoveClientAuthority(NetworkConnection conn)
        {
            if (!isServer || clientAuthorityOwner == null || conn != clientAuthorityOwner) return false;
            conn.clientOwnedObjects.Remove(netId);
            clientAuthorityOwner = null;
            if (hasAuthority && conn == NetworkServer.localConnection)
            {
                hasAuthority = false;
                Each(Behaviours(), b => b.OnStopAuthority());
            }
            return true;
        }

        internal void OnNetworkDestroyed()
        {
            Each(Behaviours(), b => b.OnNetworkDestroy());
            isServer = false;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
        void ISerializationCallbackReceiver.OnAfterDeserialize() { ResetState(); }

        internal void ResetState()
        {
            netId = NetworkInstanceId.Zero;
            isServer = isClient = isLocalPlayer = hasAuthority = false;
            connectionToClient = connectionToServer = clientAuthorityOwner = null;
            playerControllerId = -1;
            observerList.Clear();
        }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identity;

        public NetworkIdentity netIdentity { get { return identity != null ? identity : identity = GetComponent<NetworkIdentity>(); } }
        public bool isServer { get { NetworkIdentity i = netIdentity; return i != null && i.isServer; } }
        public bool isClient { get { NetworkIdentity i = netIdentity; return i != null && i.isClient; } }
        public bool isLocalPlayer { get { NetworkIdentity i = netIdentity; return i != null && i.isLocalPlayer; } }
        public bool hasAuthority { get { NetworkIdentity i = netIdentity; return i != null && i.hasAuthority; } }
        public bool localPlayerAuthority { get { NetworkIdentity i = netIdentity; return i != null && i.localPlayerAuthority; } }
        public NetworkInstanceId netId { get { NetworkIdentity i = netIdentity; return i == null ? NetworkInstanceId.Zero : i.netId; } }
        public short playerControllerId { get { NetworkIdentity i = netIdentity; return i == null ? (short)-1 : i.playerControllerId; } }
        public NetworkConnection connectionToServer { get { NetworkIdentity i = netIdentity; return i == null ? null : i.connectionToServer; } }
        public NetworkConnection connectionToClient { get { NetworkIdentity i = netIdentity; return i == null ? null : i.connectionToClient; } }
        public bool isServerOnly { get { return isServer && !isClient; } }
        public bool isClientOnly { get { return isClient && !isServer; } }

        protected uint syncVarDirtyBits { get; private set; }
        protected bool syncVarHookGuard { get; set; }
        float lastSendTime;

        public void SetDirtyBit(uint dirtyBit) { syncVarDirtyBits |= dirtyBit; }
        public void ClearAllDirtyBits() { lastSendTime = Time.time; syncVarDirtyBits = 0; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue)) SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        protected void SetSyncVarGameObject(GameObject newGameObject, ref GameObject gameObjectField, uint dirtyBit, ref NetworkInstanceId netIdField)
        {
            NetworkIdentity id = newGameObject == null ? null : newGameObject.GetComponent<NetworkIdentity>();
            NetworkInstanceId newId = id == null ? NetworkInstanceId.Zero : id.netId;
            if (newId != netIdField) SetDirtyBit(dirtyBit);
            gameObjectField = newGameObject;
            netIdField = newId;
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState) writer.WritePackedUInt32(0);
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState) reader.ReadPackedUInt32();
        }

        public virtual void PreStartClient() { }
        public virtual void OnNetworkDestroy() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }
        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize) { return false; }
        public virtual void OnSetLocalVisibility(bool vis) { }
        public virtual bool OnCheckObserver(NetworkConnection conn) { return true; }
        public virtual int GetNetworkChannel() { return Channels.DefaultReliable; }
        public virtual float GetNetworkSendInterval() { return 0.1f; }
    }

    public class NetworkTransform : NetworkBehaviour
    {
        public enum TransformSyncMode { SyncNone = 0, SyncTransform = 1, SyncRigidbody2D = 2, SyncRigidbody3D = 3, SyncCharacterController = 4 }
        public enum AxisSyncMode { None, AxisX, AxisY, AxisZ, AxisXY, AxisXZ, AxisYZ, AxisXYZ }
        public enum CompressionSyncMode { None, Low, High }

        public TransformSyncMode transformSyncMode { get; set; } = TransformSyncMode.SyncNone;
        public float sendInterval { get; set; } = 0.1f;
        public AxisSyncMode syncRotationAxis { get; set; } = AxisSyncMode.AxisXYZ;
        public CompressionSyncMode rotationSyncCompression { get; set; }
        public bool syncSpin { get; set; }
        public float movementTheshold { get; set; } = 0.001f;
        public float velocityThreshold { get; set; } = 0.0001f;
        public float snapThreshold { get; set; } = 5f;
        public float interpolateRotation { get; set; } = 1f;
        public float interpolateMovement { get; set; } = 1f;
        public override float GetNetworkSendInterval() { return sendInterval; }
        public override int GetNetworkChannel() { return Channels.DefaultUnreliable; }
    }

    public class NetworkTransformChild : NetworkBehaviour
    {
        public Transform target { get; set; }
        public uint childIndex { get; internal set; }
        public float sendInterval { get; set; } = 0.1f;
        public NetworkTransform.AxisSyncMode syncRotationAxis { get; set; } = NetworkTransform.AxisSyncMode.AxisXYZ;
        public NetworkTransform.CompressionSyncMode rotationSyncCompression { get; set; }
        public float movementThreshold { get; set; } = 0.001f;
        public float interpolateRotation { get; set; } = 0.5f;
        public float interpolateMovement { get; set; } = 0.5f;
        public override float GetNetworkSendInterval() { return sendInterval; }
        public override int GetNetworkChannel() { return Channels.DefaultUnreliable; }
    }
}
