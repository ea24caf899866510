// Stand-in for UNet's NetworkIdentity, NetworkBehaviour and transform sync components: ids, authority and the start/stop callbacks.
using System;
using System.Collections.Generic;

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
            // No message goes to the new owner in this stub; UNet sends it a LocalClientAuthority
            // message so that client gains authority.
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
        public bool hasAuthority { get { NetworkIdentity i = netIdentity; return i != null && i.hasAuthority; } }
        public bool localPlayerAuthority { get { NetworkIdentity i = netIdentity; return i != null && i.localPlayerAuthority; } }
        public NetworkInstanceId netId { get { NetworkIdentity i = netIdentity; return i == null ? NetworkInstanceId.Zero : i.netId; } }

        protected uint syncVarDirtyBits { get; private set; }

        public void SetDirtyBit(uint dirtyBit) { syncVarDirtyBits |= dirtyBit; }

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
        public virtual int GetNetworkChannel() { return Channels.DefaultReliable; }
        public virtual float GetNetworkSendInterval() { return 0.1f; }
    }

    public class NetworkTransform : NetworkBehaviour
    {
        public enum TransformSyncMode { SyncNone = 0, SyncTransform = 1, SyncRigidbody3D = 3 }

        public TransformSyncMode transformSyncMode { get; set; } = TransformSyncMode.SyncNone;
        public float sendInterval { get; set; } = 0.1f;
        public override float GetNetworkSendInterval() { return sendInterval; }
        public override int GetNetworkChannel() { return Channels.DefaultUnreliable; }
    }

    public class NetworkTransformChild : NetworkBehaviour
    {
        public Transform target { get; set; }
        public float sendInterval { get; set; } = 0.1f;
        public override float GetNetworkSendInterval() { return sendInterval; }
        public override int GetNetworkChannel() { return Channels.DefaultUnreliable; }
    }
}
