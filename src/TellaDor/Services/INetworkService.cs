/*
 * Declares the global network service. It starts in a NETWORK_MODE, tracks the client, its
 * connection and readiness, and keeps simulator sessions keyed by string, announcing additions and
 * deletions. It also runs discovery, registers spawnable GameObjects that can be looked up by
 * NetworkHash128 or by name, and raises host and connection lifecycle events.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services
{
	public interface INetworkService : IGlobalService
	{
		NETWORK_MODE NetworkMode { get; }
		NetworkClient Client { get; }
		NetworkConnection Connection { get; set; }
		bool IsClientReady { get; set; }
		Dictionary<string, SimulatorNetSession> Sessions { get; }

		event SimulatorSessionReceived OnSimulationSessionReceived;
		event SimulatorSessionDeleted OnSimulationSessionDeleted;

		void StartNetwork();
		void StartNetwork(NETWORK_MODE mode);
		void StopNetwork();
		void StartDiscovery(string discoveryName, string discoveryStatus, string serialNumber);
		void StopDiscovery();

		bool IsConnected();
		bool IsClient();
		bool IsHost();

		void SpawnSceneObjects();
		void SetClientReady();

		bool RegisterSpawnableObject(UnityEngine.GameObject go);
		UnityEngine.GameObject GetRegisteredGameObject(NetworkHash128 id);
		UnityEngine.GameObject GetRegisteredGameObject(string name);

		event System.Action OnHostStarted;
		event System.Action OnHostStopped;
		event ConnectionAction OnServerAddedPlayer;
		event ConnectionAction OnClientConnected;
		event ConnectionAction OnClientDisconnected;
		event ConnectionAction OnServerConnectedClient;
        event ConnectionAction OnServerConnected;

		void AddSimulationSession(SimulatorNetSession netSession);

		void SetSimulationAddress(string host, string port);
		void SetSimulationScene(string scene);

		/// <summary>
		/// The event's two strings are unnamed here. SendUdpMessage takes the message first and the
		/// ip second.
		/// </summary>
		event System.Action<string, string> OnUdpMessageReceived;
		void SendUdpMessage(string message, string ip);
	}
}
