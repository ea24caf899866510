/*
 * Runs the instructor-side view of the passenger system: it mirrors passenger requests and
 * passenger placement that arrive over the network. InitializeInScene decides once whether the bus
 * system is available, and every later step depends on that choice. When it is available, the
 * managers are initialised, client handlers are registered, and one pieces request is sent.
 * Incoming board, unboard and release messages are re-raised as the OnNet events. The pieces
 * response re-parents each passenger's pieces under that passenger. FinalizeInScene undoes the
 * managers and handlers only if the bus system was available.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PIPassengersService : MonoService, IPIPassengersService
    {
        /// <summary>
        /// Each NetworkMessageID is the handle returned when a client handler is registered.
        /// UnsubscribeToMessages needs these handles to remove the same handlers, so they stay
        /// unset when the bus system is unavailable.
        /// </summary>
        private NetworkMessageID boardPassengersMessage;
        private NetworkMessageID unboardPassengersMessage;
        private NetworkMessageID releaseAllPassengersMessage;
        private NetworkMessageID piecesPassengersMessage;
        /// <summary>
        /// Injected as optional, and only iterated when BusSystemAvailable is true.
        /// </summary>
        private List<IPassengersServiceManager> managers;

        private INetworkMessageService networkMessageService;
        private IVehicleDatabaseService vehicleDatabaseService;
        private IContextService contextService;

        /// <summary>
        /// Set by InitializeInScene and read again by FinalizeInScene, so both take the same
        /// branch.
        /// </summary>
        public bool BusSystemAvailable { get; set; }

        [Inject]
        private void Inject([InjectOptional]List<IPassengersServiceManager> m, INetworkMessageService netService,
            IContextService contextService, IVehicleDatabaseService vehicleDatabaseService)
        {
            managers = m;
            networkMessageService = netService;
            this.vehicleDatabaseService = vehicleDatabaseService;
            this.contextService = contextService;
        }

        /// <summary>
        /// Raised once from SetServiceReady, on both the available and the unavailable path.
        /// </summary>
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Raised when a RELEASE_PASSENGERS message arrives. In this document,
        /// PassengersService.ReleaseAllPassengersRequests sends that message to the server.
        /// </summary>
        public event Action OnNetReleaseAllPassengersRequests;
        /// <summary>
        /// Raised with the PassengerType decoded from an UNBOARD_PASSENGERS message. In this
        /// document, PassengersService sends that message when it rejects a stop request and when
        /// unboarding completes.
        /// </summary>
        public event Action<PassengerType> OnNetRequestBusStop;
        /// <summary>
        /// Raised with the PassengerType decoded from a BOARD_PASSENGERS message. In this document,
        /// PassengersService sends that message when it rejects an upload request, when boarding
        /// completes, and from ReleaseUploadRequests.
        /// </summary>
        public event Action<PassengerType> OnNetUploadRequested;

        /// <summary>
        /// The ready signal goes out before the pieces request is sent, and the request goes out
        /// only after SubscribeToMessages. This order ensures the PIECES_PASSENGERS_RESPONSE
        /// handler exists before any reply can arrive.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Only the count of these descriptors is used. Zero found means no bus system, even
            // when the vehicle is a bus.
            var busStops = FindObjectsOfType<BusStopPassengersDescriptor>();
            // The vehicle is looked up by the context variable VEHICLE_TYPE_SIM. Both conditions
            // must hold: the vehicle is a bus and the scene has at least one
            // BusStopPassengersDescriptor.
            BusSystemAvailable = vehicleDatabaseService.GetByMenuKey(contextService.GetVariableValue<string>("VEHICLE_TYPE_SIM")).IsBus() && busStops.Length > 0;
            // Without the bus system the service reports ready without initialising managers or
            // registering any handlers.
            if (!BusSystemAvailable)
            {
                SetServiceReady();
                return;
            }

            foreach (var initializableManager in managers)
            {
                initializableManager.Init();
            }

            SubscribeToMessages();
            SetServiceReady();
            SendRequestMessage();
        }

        private void SetServiceReady()
        {
            IsServiceReady = true;

            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        public void OnExerciseEndInScene()
        {
        }

        public void FinalizeInScene()
        {
            if(!BusSystemAvailable)
                return;
            foreach (var initializableManager in managers)
            {
                initializableManager.Finish();
            }
            UnsubscribeToMessages();
        }


        /// <summary>
        /// These three client handlers map BOARD_PASSENGERS to the upload event, UNBOARD_PASSENGERS
        /// to the bus-stop event and RELEASE_PASSENGERS to the release-all event.
        /// </summary>
        private void SubscribeToMessages()
        {
            boardPassengersMessage = networkMessageService.RegisterClientMessageHandler<IntNetMessage>(NetMessageType.BOARD_PASSENGERS, ReceiveReleaseUploadRequested);
            unboardPassengersMessage = networkMessageService.RegisterClientMessageHandler<IntNetMessage>(NetMessageType.UNBOARD_PASSENGERS, ReceiveReleaseStopRequested);
            releaseAllPassengersMessage = networkMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.RELEASE_PASSENGERS, ReceiveReleaseAllPassengersRequests);
            
            // Registers PIECES_PASSENGERS_REQUEST for server broadcast to others. The handle is
            // not kept, and UnsubscribeToMessages does not undo this registration.
            networkMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PIECES_PASSENGERS_REQUEST);
            // In this document, PassengersService.OnPiecesPassengerRequested is the code that
            // sends this response.
            piecesPassengersMessage = networkMessageService.RegisterClientMessageHandler<PiecesPassengersNetMessage>(NetMessageType.PIECES_PASSENGERS_RESPONSE, ReceivePiecesPassengersSync);
        }
        
        private void UnsubscribeToMessages()
        {
            networkMessageService.UnRegisterClientMessageHandler(boardPassengersMessage);
            networkMessageService.UnRegisterClientMessageHandler(unboardPassengersMessage);
            networkMessageService.UnRegisterClientMessageHandler(releaseAllPassengersMessage);
            networkMessageService.UnRegisterClientMessageHandler(piecesPassengersMessage);
        }
        
        /// <summary>
        /// Takes no arguments, so the request carries no data. The reply describes every passenger
        /// the other side's factory knows about.
        /// </summary>
        private void SendRequestMessage()
        {
            networkMessageService.ClientSendMessageToServer(NetMessageType.PIECES_PASSENGERS_REQUEST, new EmptyNetMessage());
        }

        private void ReceiveReleaseAllPassengersRequests(BaseNetMessage netmsg)
        {
            if (OnNetReleaseAllPassengersRequests != null)
                OnNetReleaseAllPassengersRequests();
        }

        /// <summary>
        /// The int payload is cast straight to PassengerType, so both sides must agree on the
        /// enum's numeric values.
        /// </summary>
        private void ReceiveReleaseStopRequested(BaseNetMessage netmsg)
        {
            IntNetMessage netMsg = netmsg as IntNetMessage;
            if (OnNetRequestBusStop != null)
                OnNetRequestBusStop((PassengerType)netMsg.value);
        }

        private void ReceiveReleaseUploadRequested(BaseNetMessage netmsg)
        {
            var netMsg = netmsg as IntNetMessage;
            if (OnNetUploadRequested != null)
                OnNetUploadRequested((PassengerType)netMsg.value);
        }

        /// <summary>
        /// A direct cast is used here, unlike the 'as' casts above, so a message of another type
        /// throws an InvalidCastException instead of producing null.
        /// </summary>
        private void ReceivePiecesPassengersSync(BaseNetMessage netmsg)
        {
            var netMsg = (PiecesPassengersNetMessage)netmsg;
            SetParentPiecesPassengers(netMsg.Length, netMsg.PiecesPassengersNetIds);
        }

        /// <summary>
        /// Rejects the whole batch, logging an error and changing nothing, if the declared length
        /// differs from the list count. For example, length 3 with 2 entries leaves every passenger
        /// untouched.
        /// </summary>
        private void SetParentPiecesPassengers(int length, List<PiecesPassengerData> piecesPassengersNetIds)
        {
            if (piecesPassengersNetIds.Count != length)
            {
                Debug.LogError("Set Parent Pieces Passengers: [piecesPassengersNetIds.Count != length]");
                return;
            }
            for (int i = 0; i < length; i++)
            {
                // Objects are resolved by network id in the local client scene. Parent and pieces
                // are matched only by these ids, not by name or position.
                GameObject parent = ClientScene.FindLocalObject(piecesPassengersNetIds[i].PassengerId);
                for(int j = 0; j < piecesPassengersNetIds[i].Length; j++)
                {
                    GameObject child = ClientScene.FindLocalObject(piecesPassengersNetIds[i].PiecesPassengerId[j]);
                    // Each piece is parented under its passenger with its local position and
                    // rotation reset. It therefore takes the passenger's pose and moves with it
                    // from then on.
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(parent.transform, child.transform);
                }
                // Init receives true here, while ReplayPassengersService passes false for the same
                // controller.
                parent.GetComponent<PassengerAnimationController>().Init(true);
                //Inefficiency, but the animation should be more quick 
                //and no other feedback is physically available in STPI
                if (!piecesPassengersNetIds[i].status)
                    parent.transform.position = new Vector3(50000f, 50000f, 50000f);
            }
        }
    }
}
