using System;
using System.Collections.Generic;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Typed network messages between the simulator (host) and the instructor station (client).
    /// Each NetMessageType is sent as the UNet message type of the same number. Client handlers are
    /// registered on the network service's client, as soon as it exists; several handlers may
    /// share a type, and each gets the message read once. Server handlers are registered on the
    /// server. Errors a client sends reach the other clients through onNetError, and a client can
    /// ask the host for the exercise configuration.
    /// </summary>
    public class NetworkMessageService : MonoBehaviour, INetworkMessageService
    {
        /// <summary>
        /// One client handler: its id, the message it reads, and the callback.
        /// </summary>
        private class ClientHandler
        {
            public NetworkMessageID Id;
            public Func<NetworkMessage, BaseNetMessage> Read;
            public NetMessageDelegate<BaseNetMessage> Callback;
        }

        private INetworkService _netService;
        private IContextService _contextService;

        private readonly Dictionary<NetMessageType, List<ClientHandler>> _clientHandlers = new Dictionary<NetMessageType, List<ClientHandler>>();
        private readonly HashSet<NetMessageType> _typesOnClient = new HashSet<NetMessageType>();
        private readonly HashSet<NetMessageType> _serverTypes = new HashSet<NetMessageType>();
        private NetworkClient _client;
        private int _lastHandlerId;
        private ExerciseDataReceived _pendingConfigurationCallback;

        /// <summary>
        /// The service's own message types, which stay registered when the others are removed.
        /// </summary>
        private static readonly NetMessageType[] OwnTypes =
        {
            NetMessageType.EXERCISE_CONFIGURATION_REQUEST,
            NetMessageType.EXERCISE_CONFIGURATION_RESPONSE,
            NetMessageType.NET_ERROR
        };

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
#pragma warning disable 67
        public event ServiceInitializationFailed OnServiceFailed;
#pragma warning restore 67
        public event ExerciseDataReceived OnExerciseDataReceived;
        public event Action<NetError> onNetError;

        [Inject]
        private void Construct(INetworkService netService, IContextService contextService)
        {
            _netService = netService;
            _contextService = contextService;
        }

        /// <summary>
        /// Registers the service's own messages: on the server, the exercise configuration request
        /// and the relay of errors to the other clients; on the client, the configuration response
        /// and the errors. The client ones are registered once the client connects.
        /// </summary>
        public void GlobalInitialization()
        {
            RegisterServerMessageHandler(NetMessageType.EXERCISE_CONFIGURATION_REQUEST, OnExerciseConfigurationRequested);
            RegisterServerBroadcastOthers<ErrorNetMessage>(NetMessageType.NET_ERROR);
            RegisterClientMessageHandler<ExerciseParametersNetMessage>(NetMessageType.EXERCISE_CONFIGURATION_RESPONSE, OnExerciseConfigurationReceived);
            RegisterClientMessageHandler<ErrorNetMessage>(NetMessageType.NET_ERROR, OnErrorReceived);

            if (_netService != null)
            {
                _netService.OnClientConnected += OnClientConnected;
            }

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void OnDestroy()
        {
            if (_netService != null)
            {
                _netService.OnClientConnected -= OnClientConnected;
            }
        }

        #region Client

        public NetworkMessageID RegisterClientMessageHandler<T>(NetMessageType type, NetMessageDelegate<BaseNetMessage> callback) where T : BaseNetMessage, new()
        {
            List<ClientHandler> handlers;
            if (!_clientHandlers.TryGetValue(type, out handlers))
            {
                handlers = new List<ClientHandler>();
                _clientHandlers.Add(type, handlers);
            }

            ClientHandler handler = new ClientHandler
            {
                Id = new NetworkMessageID(type, ++_lastHandlerId),
                Read = message => message.ReadMessage<T>(),
                Callback = callback
            };
            handlers.Add(handler);
            RegisterOnClient(type);
            return handler.Id;
        }

        public void UnRegisterClientMessageHandler(NetworkMessageID id)
        {
            List<ClientHandler> handlers;
            if (id == null || !_clientHandlers.TryGetValue(id.Type, out handlers))
            {
                return;
            }

            handlers.RemoveAll(handler => handler.Id == id);
            if (handlers.Count == 0)
            {
                _clientHandlers.Remove(id.Type);
                UnregisterOnClient(id.Type);
            }
        }

        public void ClientSendMessageToServer(NetMessageType type)
        {
            ClientSendMessageToServer(type, new EmptyNetMessage());
        }

        /// <summary>
        /// Without a client the message is dropped and a warning logged.
        /// </summary>
        /// <summary>
        /// The typed form of the call below: sends the message as its base type.
        /// </summary>
        public void ClientSendMessageToServer<T>(NetMessageType type, T message) where T : BaseNetMessage
        {
            ClientSendMessageToServer(type, (BaseNetMessage)message);
        }

        public void ClientSendMessageToServer(NetMessageType type, BaseNetMessage message)
        {
            NetworkClient client = CurrentClient();
            if (client == null)
            {
                Debug.LogWarning(string.Format("{0}: no client to send {1}", ServiceName, type));
                return;
            }
            client.Send((short)type, message);
        }

        public void ClientSendErrorMessage(NetError errorId)
        {
            ClientSendMessageToServer(NetMessageType.NET_ERROR, new ErrorNetMessage(errorId));
        }

        /// <summary>
        /// The callback (and OnExerciseDataReceived) runs when the host answers.
        /// </summary>
        public void RequestExerciseConfiguration(ExerciseDataReceived callback)
        {
            _pendingConfigurationCallback = callback;
            ClientSendMessageToServer(NetMessageType.EXERCISE_CONFIGURATION_REQUEST);
        }

        /// <summary>
        /// The network service's client; when it has changed since the last call, every handler
        /// type is registered on the new one.
        /// </summary>
        private NetworkClient CurrentClient()
        {
            NetworkClient client = _netService != null ? _netService.Client : null;
            if (client != _client)
            {
                _client = client;
                _typesOnClient.Clear();
                if (_client != null)
                {
                    foreach (NetMessageType type in _clientHandlers.Keys)
                    {
                        _client.RegisterHandler((short)type, OnClientMessage);
                        _typesOnClient.Add(type);
                    }
                }
            }
            return _client;
        }

        private void OnClientConnected(NetworkConnection conn)
        {
            CurrentClient();
        }

        private void RegisterOnClient(NetMessageType type)
        {
            NetworkClient client = CurrentClient();
            if (client == null || _typesOnClient.Contains(type))
            {
                return;
            }
            client.RegisterHandler((short)type, OnClientMessage);
            _typesOnClient.Add(type);
        }

        private void UnregisterOnClient(NetMessageType type)
        {
            NetworkClient client = CurrentClient();
            if (client != null && _typesOnClient.Contains(type))
            {
                client.UnregisterHandler((short)type);
            }
            _typesOnClient.Remove(type);
        }

        /// <summary>
        /// The message is read once, as the first handler's type, and given to every handler of
        /// its type (a copy of the list, since a handler may unregister itself).
        /// </summary>
        private void OnClientMessage(NetworkMessage netMessage)
        {
            NetMessageType type = (NetMessageType)netMessage.msgType;
            List<ClientHandler> handlers;
            if (!_clientHandlers.TryGetValue(type, out handlers) || handlers.Count == 0)
            {
                return;
            }

            BaseNetMessage message = handlers[0].Read(netMessage);
            foreach (ClientHandler handler in handlers.ToArray())
            {
                handler.Callback(message);
            }
        }

        private void OnExerciseConfigurationReceived(BaseNetMessage message)
        {
            ExerciseParametersNetMessage parameters = (ExerciseParametersNetMessage)message;
            ExerciseDataReceived callback = _pendingConfigurationCallback;
            _pendingConfigurationCallback = null;
            callback?.Invoke(parameters.ExerciseConfiguration, parameters.ExerciseParameters);
            OnExerciseDataReceived?.Invoke(parameters.ExerciseConfiguration, parameters.ExerciseParameters);
        }

        private void OnErrorReceived(BaseNetMessage message)
        {
            onNetError?.Invoke(((ErrorNetMessage)message).errorId);
        }

        #endregion

        #region Server

        public void RegisterServerMessageHandler(NetMessageType type, NetworkMessageDelegate callback)
        {
            NetworkServer.RegisterHandler((short)type, callback);
            _serverTypes.Add(type);
        }

        public void UnRegisterServerMessageHandler(NetMessageType type)
        {
            NetworkServer.UnregisterHandler((short)type);
            _serverTypes.Remove(type);
        }

        /// <summary>
        /// A message of this type that a client sends goes to every client, the sender included.
        /// </summary>
        public void RegisterServerBroadcastAll<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            RegisterServerMessageHandler(netMessageType, netMessage =>
                ServerSendMessageToAll(netMessageType, netMessage.ReadMessage<T>()));
        }

        /// <summary>
        /// A message of this type that a client sends goes to every other client.
        /// </summary>
        public void RegisterServerBroadcastOthers<T>(NetMessageType netMessageType) where T : BaseNetMessage, new()
        {
            RegisterServerMessageHandler(netMessageType, netMessage =>
                SendToAllBut(netMessage.conn, netMessageType, netMessage.ReadMessage<T>()));
        }

        public void ServerSendMessageToAll(NetMessageType type, BaseNetMessage message)
        {
            NetworkServer.SendToAll((short)type, message);
        }

        /// <summary>
        /// Sends to every client but the host's own, which is connection 0.
        /// </summary>
        public void ServerSendMessageToOthers(NetMessageType type, BaseNetMessage message)
        {
            foreach (NetworkConnection conn in NetworkServer.connections)
            {
                if (conn != null && conn.connectionId != 0)
                {
                    conn.Send((short)type, message);
                }
            }
        }

        /// <summary>
        /// The typed form of the call below.
        /// </summary>
        public void ServerSendMessageToClient<T>(NetworkConnection client, NetMessageType type, T message) where T : BaseNetMessage
        {
            ServerSendMessageToClient(client, type, (BaseNetMessage)message);
        }

        public void ServerSendMessageToClient(NetworkConnection client, NetMessageType type, BaseNetMessage message)
        {
            if (client != null)
            {
                client.Send((short)type, message);
            }
        }

        private void SendToAllBut(NetworkConnection sender, NetMessageType type, BaseNetMessage message)
        {
            foreach (NetworkConnection conn in NetworkServer.connections)
            {
                if (conn != null && conn != sender)
                {
                    conn.Send((short)type, message);
                }
            }
        }

        /// <summary>
        /// Answers with the current exercise configuration and the exercise parameters as given.
        /// </summary>
        private void OnExerciseConfigurationRequested(NetworkMessage netMessage)
        {
            ExerciseParametersNetMessage response = new ExerciseParametersNetMessage(
                _contextService.CurrentExerciseConfiguration,
                new Dictionary<string, string>(_contextService.OriginalExerciseParameteres));
            ServerSendMessageToClient(netMessage.conn, NetMessageType.EXERCISE_CONFIGURATION_RESPONSE, response);
        }

        #endregion

        /// <summary>
        /// Removes every handler still registered, on the client and on the server, except the
        /// service's own.
        /// </summary>
        public void UnregisterRemainingMessages()
        {
            foreach (NetMessageType type in new List<NetMessageType>(_clientHandlers.Keys))
            {
                if (Array.IndexOf(OwnTypes, type) < 0)
                {
                    _clientHandlers.Remove(type);
                    UnregisterOnClient(type);
                }
            }

            foreach (NetMessageType type in new List<NetMessageType>(_serverTypes))
            {
                if (Array.IndexOf(OwnTypes, type) < 0)
                {
                    UnRegisterServerMessageHandler(type);
                }
            }
        }
    }
}
