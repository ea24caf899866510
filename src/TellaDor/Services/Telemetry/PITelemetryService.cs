/*
 * Streams telemetry over the network and serves the latest values to the scene.
 * NetTelemetryManager has two modes. In send mode it answers a telemetry request by sending the
 * values of its TelemetryData every 0.3 seconds. In receive mode it requests telemetry once and
 * caches the last value seen for each id. PITelemetryService uses only receive mode: on scene
 * start it registers with the global telemetry service, builds a receive-mode manager, raises
 * OnServiceReady and publishes the vehicle service on the event hub. Its lookups read that cache,
 * so they return defaults until the first message arrives.
 */
using System.Collections.Generic;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// An instance is set up by one Init method; Close picks its branch by checking
    /// receiveMessageID, which only InitReceiveMode assigns.
    /// </summary>
    public class NetTelemetryManager
    {
        private INetworkService netService;
        private INetworkMessageService netMessageService;
        private ICoroutineService coroutineService;
        /// <summary>
        /// Enumerated again on every send pass, not copied.
        /// </summary>
        private IEnumerable<TelemetryData> telemetryData;

        private NetworkMessageID requestMessageID;
        private NetworkMessageID receiveMessageID;
        private NetworkMessageID piLeavingMessageID;

        /// <summary>
        /// The TELEMETRY handler is registered before the request is sent, and its id is kept so
        /// Close can remove it.
        /// </summary>
        public void InitReceiveMode(INetworkMessageService netMessageService)
        {
            this.netMessageService = netMessageService;
            receiveMessageID = netMessageService.RegisterClientMessageHandler<TelemetryNetMessage>(NetMessageType.TELEMETRY, OnTelemetryReceived);
            netMessageService.ClientSendMessageToServer(NetMessageType.TELEMETRY_REQUEST);
        }

        /// <summary>
        /// The server relays TELEMETRY and TELEMETRY_REQUEST to the other clients, so a receiver's
        /// request reaches this sender and its values reach the receivers. A request starts
        /// streaming; PI_LEAVING_SESSION or any client disconnect stops it.
        /// </summary>
        public void InitSendMode(INetworkService netService, INetworkMessageService netMessageService, ICoroutineService coroutineService, IEnumerable<TelemetryData> telemetryData)
        {
            this.netService = netService;
            this.telemetryData = telemetryData;
            this.netMessageService = netMessageService;
            this.coroutineService = coroutineService;

            netService.OnClientDisconnected += OnClientDisconnected;
            netMessageService.RegisterServerBroadcastOthers<TelemetryNetMessage>(NetMessageType.TELEMETRY);
            netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.TELEMETRY_REQUEST);
            requestMessageID = netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.TELEMETRY_REQUEST, OnTelemetryRequested);
            piLeavingMessageID = netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION, StopTelemetry);
        }

        private void OnClientDisconnected(NetworkConnection conn)
        {
            StopTelemetry(null);
        }

        /// <summary>
        /// Stops every coroutine this manager started, so all send loops end together.
        /// </summary>
        private void StopTelemetry(BaseNetMessage message)
        {
            coroutineService.StopAllCoroutines(this);
        }

        public void Close()
        {
            if (ObjectUtil.IsNotNull(receiveMessageID))
            {
                if (ObjectUtil.IsNotNull(netMessageService))
                {
                    netMessageService.UnRegisterClientMessageHandler(receiveMessageID);
                }
            }
            else
            {
                // Neither Init method ran, so there are no handlers to remove.
                if (ObjectUtil.IsNull(netMessageService))
                {
                    return;
                }
                netMessageService.UnRegisterServerMessageHandler(NetMessageType.TELEMETRY);
                netMessageService.UnRegisterServerMessageHandler(NetMessageType.TELEMETRY_REQUEST);
                netMessageService.UnRegisterClientMessageHandler(requestMessageID);
                netMessageService.UnRegisterClientMessageHandler(piLeavingMessageID);

                if (ObjectUtil.IsNotNull(coroutineService))
                {
                    coroutineService.StopAllCoroutines(this);
                }
                if (ObjectUtil.IsNotNull(netService))
                {
                    netService.OnClientDisconnected -= OnClientDisconnected;
                }    
            }
            
        }

        private void OnTelemetryRequested(BaseNetMessage message)
        {
            // Each request starts another loop; an earlier loop keeps running beside it until
            // StopTelemetry.
            coroutineService.StartCoroutine(this, SendTelemetry());
        }

        private IEnumerator<float> SendTelemetry()
        {
            // Both the wait object and the message are created once and reused on every pass.
            var waitTime = CoroutineUtils.WaitForSeconds(0.3f);
            var telemetryNetMsg = new TelemetryNetMessage();
            // The loop never ends by itself; only stopping this manager's coroutines ends it.
            while (true)
            {
                foreach (var data in telemetryData)
                {
                    // Each entry is matched to its TelemetryId through its header string.
                    telemetryNetMsg.AddData(TelemetryId.GetTelemetryByHeader(data.ToHeaderString()).Id, data.ToValueFloat());
                }
                netMessageService.ClientSendMessageToServer(NetMessageType.TELEMETRY, telemetryNetMsg);

                yield return waitTime;
            }
        }

        private void OnTelemetryReceived(BaseNetMessage netMsg)
        {
            var telemetryNetMessage = netMsg as TelemetryNetMessage;
            ReadData(telemetryNetMessage);
        }

        /// <summary>
        /// Each message overwrites only the ids it carries, so ids left out of a later message keep
        /// their older values.
        /// </summary>
        private Dictionary<int,float> lastReceivedValue = new Dictionary<int, float>();
        private void ReadData(TelemetryNetMessage netMessage)
        {
            var dictionary = netMessage.GetData();

            foreach (var key in dictionary.Keys)
            {
                lastReceivedValue[TelemetryId.GetTelemetryById(key).Id] = dictionary[key];  
            }
        }

        public float GetValue(TelemetryId id)
        {
            // A missing id gives 0, which looks like a real zero; use ContainsId or TryGetValue to
            // tell them apart.
            if (!lastReceivedValue.ContainsKey(id.Id))
            {
                return 0;
            }

            return lastReceivedValue[id.Id];
        }		

        public bool ContainsId(TelemetryId id)
        {
            return lastReceivedValue.ContainsKey(id.Id);
        }

        public bool TryGetValue(TelemetryId id, out float value)
        {
            if (lastReceivedValue.TryGetValue(id.Id, out value))
                return true;
            // On a miss the value is -1, not the 0 that GetValue returns.
            value = -1;
            return false;
        }
    }

    public class PITelemetryService : MonoService, ITelemetryService
    {
        [Inject] private INetworkMessageService netMessageService;
        [Inject] private IGlobalTelemetryService _globalTelemetryService;
        [Inject] private VehicleDynamics.IVehicleService _vehicleService;
        [Inject] private ZMS.IEventHUB eventHUB;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        private NetTelemetryManager netTelemetry;

        /// <summary>
        /// Needs InitializeInScene to have run, because netTelemetry is null before that.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                OnServiceFailed?.Invoke(this, 19, 1, $"Service {ServiceName} has been instanced twice");
                return;
            }
            //Listen to the global Service as there is a new service
            _globalTelemetryService.SubscribeTelemetryService(this);

            netTelemetry = new NetTelemetryManager();
            netTelemetry.InitReceiveMode(netMessageService);

            IsServiceReady = true;

            OnServiceReady?.Invoke(this);

            eventHUB.Publish<VehicleDynamics.IVehicleService>(_vehicleService);
        }

        public float GetValue(TelemetryId id)
        {
            return netTelemetry.GetValue(id);
        }
        public bool TryGetValue(TelemetryId id, out float value)
        {
            return netTelemetry.TryGetValue(id, out value);
        }

        /// <summary>
        /// Only detaches from the global service; the network handlers are closed in
        /// OnExerciseEndInScene.
        /// </summary>
        public void FinalizeInScene()
        {
            _globalTelemetryService.UnsubscribeTelemetryService();
        }

        public void OnExerciseEndInScene()
        {
            if (netTelemetry != null)
            {
                // Removes the network handlers but keeps the cache, so lookups still return the
                // last received values.
                netTelemetry.Close();
            }
            IsServiceReady = false;
        }

        public bool ContainsId(TelemetryId id)
        {
            return netTelemetry.ContainsId(id);
        }
        
        public bool ExistsTelemetryInfo()
        {
            // Returns true whether or not any data has arrived.
            return true;
        }
    }
}
