/*
 * Declares the global network messaging service. Clients register typed handlers that return a
 * NetworkMessageID for later removal, while the server registers handlers per NetMessageType.
 * Messages flow from client to server, or from the server to all clients, to the others, or to one
 * connection. The service also carries exercise configuration requests and net error
 * notifications.
 */
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;

namespace TellaDor.Services
{
	public interface INetworkMessageService : IGlobalService, IExerciseDataEvent
	{
		void RequestExerciseConfiguration(ExerciseDataReceived callback);

        // generic method for registration of messages
		NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, NetMessageDelegate<BaseNetMessage> callback) where T : BaseNetMessage, new();
		/// <summary>
		/// Server handlers are keyed by NetMessageType alone, so UnRegisterServerMessageHandler
		/// needs only the type. Client handlers are removed by the id their registration returned.
		/// </summary>
		void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback);

		void UnregisterRemainingMessages();

		void UnRegisterClientMessageHandler(NetworkMessageID id);
        void UnRegisterServerMessageHandler(NetMessageType type);

		// server helpers
		void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();
        void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new();

		// send messages - clients to server
		void ClientSendMessageToServer(NetMessageType type);
        void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message);
        void ClientSendMessageToServer<T>(NetMessageType type, T message) where T : BaseNetMessage;

		// NET ERRORS - remote notification callback
		event System.Action<NetError> onNetError;
		void ClientSendErrorMessage(NetError errorId);

		// server to clients
		void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message);
        void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message);
		void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message);
		void ServerSendMessageToClient<T>(NetworkConnection client, NetMessageType type, T message) where T : BaseNetMessage;

	}
}
