// Stand-in for UNet's spawning on remote clients: the server's ObjectSpawn/ObjectDestroy messages to its ready remote clients, and the client scene that makes (and removes) the objects from its registered prefabs.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    class ObjectSpawnMessage : MessageBase
    {
        public NetworkInstanceId netId;
        public NetworkHash128 assetId;
        public Vector3 position;
        public Quaternion rotation;
        public byte[] payload;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(netId);
            writer.Write(assetId);
            writer.Write(position);
            writer.Write(rotation);
            writer.WriteBytesFull(payload);
        }

        public override void Deserialize(NetworkReader reader)
        {
            netId = reader.ReadNetworkId();
            assetId = reader.ReadNetworkHash128();
            position = reader.ReadVector3();
            rotation = reader.ReadQuaternion();
            payload = reader.ReadBytesAndSize();
        }
    }

    class ObjectDestroyMessage : MessageBase
    {
        public NetworkInstanceId netId;
        public override void Serialize(NetworkWriter writer) { writer.Write(netId); }
        public override void Deserialize(NetworkReader reader) { netId = reader.ReadNetworkId(); }
    }

    public sealed partial class NetworkServer
    {
        /// <summary>
        /// Sends a spawned object to the remote clients that are ready (or to the one given): its asset, place and the
        /// initial state of its behaviours. The host's own client shares the server's object.
        /// </summary>
        static void SendSpawn(NetworkIdentity id, NetworkConnection only)
        {
            NetworkWriter state = new NetworkWriter();
            foreach (NetworkBehaviour b in id.GetComponents<NetworkBehaviour>()) b.OnSerialize(state, true);
            ObjectSpawnMessage msg = new ObjectSpawnMessage
            {
                netId = id.netId, assetId = id.assetId, position = id.transform.position, rotation = id.transform.rotation, payload = state.ToArray()
            };
            foreach (NetworkConnection c in Live())
                if (c != localConnection && c.isReady && (only == null || c == only)) c.Send(MsgType.ObjectSpawn, msg);
        }

        static void SendDestroy(NetworkIdentity id)
        {
            foreach (NetworkConnection c in Live())
                if (c != localConnection && c.isReady) c.Send(MsgType.ObjectDestroy, new ObjectDestroyMessage { netId = id.netId });
        }
    }

    public partial class ClientScene
    {
        /// <summary>The remote client's spawn handlers, under those the client registers.</summary>
        internal static readonly Dictionary<short, NetworkMessageDelegate> systemHandlers = new Dictionary<short, NetworkMessageDelegate>
        {
            { MsgType.ObjectSpawn, OnObjectSpawn }, { MsgType.ObjectDestroy, OnObjectDestroy }, { MsgType.Rpc, OnRpc }
        };

        /// <summary>
        /// Makes the server's object from the prefab registered under its asset id, with the server's net id and state.
        /// An object this process already holds (its own server's, in one process) is left as it is.
        /// </summary>
        static void OnObjectSpawn(NetworkMessage netMsg)
        {
            ObjectSpawnMessage msg = netMsg.ReadMessage<ObjectSpawnMessage>();
            GameObject prefab;
            if (NetworkIdentity.spawned.ContainsKey(msg.netId)) return;
            if (!prefabTable.TryGetValue(msg.assetId, out prefab))
            {
                Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? assetId=" + msg.assetId + " netId=" + msg.netId);
                return;
            }

            GameObject go = Object.Instantiate(prefab, msg.position, msg.rotation);
            NetworkIdentity id = go.GetComponent<NetworkIdentity>();
            id.netId = msg.netId;
            id.assetId = msg.assetId;
            NetworkIdentity.spawned[msg.netId] = id;
            NetworkReader state = new NetworkReader(msg.payload);
            foreach (NetworkBehaviour b in go.GetComponents<NetworkBehaviour>()) b.OnDeserialize(state, true);
            id.StartOnRemoteClient(netMsg.conn);
        }

        static void OnObjectDestroy(NetworkMessage netMsg)
        {
            NetworkIdentity id;
            NetworkInstanceId netId = netMsg.ReadMessage<ObjectDestroyMessage>().netId;
            if (!NetworkIdentity.spawned.TryGetValue(netId, out id) || id == null || id.isServer) return;
            NetworkIdentity.spawned.Remove(netId);
            id.OnNetworkDestroyed();
            Object.Destroy(id.gameObject);
        }
    }
}
