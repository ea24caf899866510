/*
 * Runs the simulation-side passenger system. It forwards boarding and stop requests to the
 * bus-stop manager and the bus, and blocks them while a passenger flow is running or the bus
 * overlaps a stop. Requests, flow completions and releases are sent to the server, which is
 * registered to broadcast them to others. The server also answers pieces requests with each
 * passenger's network ids. The flow events are passed straight through to the injected flow.
 * isPassengersFlow mirrors its start and finish events and gates every request. Update ticks the
 * update managers only after InitializeInScene has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Passengers.Managers;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengersService : MonoService, IPassengersService
    {
        private List<IPassengersServiceManager> initializableManagers;
        private List<IPassengersServiceUpdateManager> updateableManagers;
        
        private IBusStopManager busStopManager;
        private IBusPassengers bus;
        private INetworkMessageService networkMessageService;
        private IPassengersFlow passengersFlow;
        private IPassengersReceiverSyncHandler syncHandler;
        private IVehicleService vehicleService;
        private IPassengerFactoryService passengerFactoryService;
        
        private bool isbusAdaptedForHandicapped;
        /// <summary>
        /// Set true on the flow's OnStartFlow and false on OnFinishFlow or ResetAll. While true,
        /// new requests are refused and a non-forced release is refused.
        /// </summary>
        private bool isPassengersFlow;

        /// <summary>
        /// These are fetched from the main vehicle in InitializeInScene and used only by ResetAll.
        /// Of the three, only the ramp is null-checked there.
        /// </summary>
        private IRampControl ramp;
        private IDoorCollection doors;
        private IVehicleBrakes brakes;
        
        [Inject]
        private void Inject(List<IPassengersServiceManager> initManagers,
                            List<IPassengersServiceUpdateManager> updateManagers,
                            IBusStopManager bs,
                            IBusPassengers bm,
                            IPassengersFlow pasengersFlow,
                            INetworkMessageService netService,
                            IVehicleService vehicleService,
                            IPassengersReceiverSyncHandler sh,
                            IPassengerFactoryService passengerFactory)
        {
            this.initializableManagers = initManagers;
            this.updateableManagers = updateManagers;
            busStopManager = bs;
            bus = bm;
            this.networkMessageService = netService;
            this.passengersFlow = pasengersFlow;
            this.vehicleService = vehicleService;
            this.syncHandler = sh;
            this.passengerFactoryService = passengerFactory;
        }

        #region IPassengersService Section

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public event Action OnReleaseAllPassengersRequests;
        public event Action<PassengerType> OnUnboardPassengersRequest;
        public event Action<PassengerType> OnBoardPassengersRequest;
        public event Action<PassengerType> OnReleaseUnboardPassengersRequest;

        /// <summary>
        /// The add and remove accessors forward to passengersFlow, so handlers live on the flow
        /// object. Subscribing before injection would dereference a null flow.
        /// </summary>
        public event Action OnStartFlow
        {
            add { passengersFlow.OnStartFlow += value; }
            remove { passengersFlow.OnStartFlow -= value; }
        }

        public event Action OnFinishFlow
        {
            add { passengersFlow.OnFinishFlow += value; }
            remove { passengersFlow.OnFinishFlow -= value; }
        }

        public event Action<PassengerType> OnBoardingStart
        {
            add { passengersFlow.OnBoardingStart += value; }
            remove { passengersFlow.OnBoardingStart -= value; }
        }

        public event Action<PassengerType> OnBoardingCompleted
        {
            add { passengersFlow.OnBoardingCompleted += value; }
            remove { passengersFlow.OnBoardingCompleted -= value; }
        }

        public event Action<PassengerType> OnUnboardingStart
        {
            add { passengersFlow.OnUnboardingStart += value; }
            remove { passengersFlow.OnUnboardingStart -= value; }
        }

        public event Action<PassengerType> OnUnboardingCompleted
        {
            add { passengersFlow.OnUnboardingCompleted += value; }
            remove { passengersFlow.OnUnboardingCompleted -= value; }
        }

        /// <summary>
        /// Managers are initialised before the network and flow subscriptions, and the vehicle
        /// parts are fetched after them. IsServiceReady is set last, so Update does not tick the
        /// update managers until all of this is done.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            foreach (var initializableManager in initializableManagers)
            {
                initializableManager.Init();
            }

            SubscribeToNetMessages();
            SubscribeToEvents();

            isbusAdaptedForHandicapped = vehicleService.StaticInfo.HudConfigurationParameters.IsAdaptedForHandicapped;

            ramp = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRampControl>();
            doors = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDoorCollection>();
            brakes = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();
            
            IsServiceReady = true;

            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        public void OnExerciseEndInScene()
        {
        }

        /// <summary>
        /// Reverses the managers and the flow-event subscriptions. The network registrations made
        /// in SubscribeToNetMessages are not removed here.
        /// </summary>
        public void FinalizeInScene()
        {
            foreach (var initializableManager in initializableManagers)
            {
                initializableManager.Finish();
            }

            UnsubscribeToEvents();
        }

        /// <summary>
        /// Two checks run in order. An unsupported handicapped request returns silently, while a
        /// blocked request reports an error over the network. Only a request that passes both
        /// reaches bus.RequestStop and raises OnUnboardPassengersRequest.
        /// </summary>
        public void RequestBusStop(PassengerType passengerType)
        {
            if (!CheckAccesibleForHandicapped(passengerType))
            {
                return;
            }

            if (!CheckRequestAvailable(passengerType, NetMessageType.UNBOARD_PASSENGERS))
            {
                return;
            }

            bus.RequestStop(passengerType);

            if (OnUnboardPassengersRequest != null)
                OnUnboardPassengersRequest(passengerType);
        }

        /// <summary>
        /// Follows the same checks as RequestBusStop, but forwards to
        /// busStopManager.BoardPassengersRequest and raises OnBoardPassengersRequest.
        /// </summary>
        public void UploadRequested(PassengerType passengerType)
        {
            if (!CheckAccesibleForHandicapped(passengerType))
            {
                return;
            }

            if (!CheckRequestAvailable(passengerType, NetMessageType.BOARD_PASSENGERS))
            {
                return;
            }

            busStopManager.BoardPassengersRequest(passengerType);

            if (OnBoardPassengersRequest != null)
                OnBoardPassengersRequest(passengerType);
        }

        /// <summary>
        /// Only Handicapped requests are ever refused here. Every other type passes whatever the
        /// vehicle's adaptation.
        /// </summary>
        private bool CheckAccesibleForHandicapped(PassengerType type)
        {
            return type != PassengerType.Handicapped || isbusAdaptedForHandicapped;
        }

        /// <summary>
        /// When refusing, it sends a PASSENGERS error and also sends the request type with the
        /// passenger type as an int. For example, a Common upload during a flow sends
        /// BOARD_PASSENGERS with (int)PassengerType.Common.
        /// </summary>
        private bool CheckRequestAvailable(PassengerType passsengerType, NetMessageType messageType)
        {
            if (isPassengersFlow || IsAnyBusCornerInsideBusStop())
            {
                networkMessageService.ClientSendErrorMessage(NetError.PASSENGERS);
                networkMessageService.ClientSendMessageToServer(messageType,
                    new IntNetMessage((int) passsengerType));
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Prefers the bus stop selected by the stop manager and falls back to the perception
        /// controller's next stop. With neither available, it returns false, so the request is
        /// allowed. The overlap test compares the stop's bounds and collider against the vehicle's
        /// bounds under its current transform.
        /// </summary>
        private bool IsAnyBusCornerInsideBusStop()
        {
            BusStopPassengersDescriptor busStop = GetSelectedBusStop();

            if (busStop == null)
            {
                busStop = vehicleService.MainVehicle.PerceptionController.GetNextBusStopEntity;
                if (busStop == null)
                {
                    return false;
                }
            }

            var vehicleBounds = vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Bounds;
            var vehicleTransform = vehicleService.MainVehicle.Dynamics.VehicleTransform.Transform;
            return BoundsUtils.ContainsAny(busStop.busStopBounds, busStop.busStopCollider, vehicleBounds, vehicleTransform);
        }

        public bool IsStopRequested(PassengerType type)
        {
            return bus.IsStopRequested(type);
        }

        public bool IsUploadStopRequested(PassengerType type)
        {
            return busStopManager.IsUploadRequested(type);
        }

        public bool AnyRequest()
        {
            return passengersFlow.AnyStopRequest();
        }

        public BusStopPassengersDescriptor GetSelectedBusStop()
        {
            return busStopManager.GetNextBusStop();
        }
		
        /// <summary>
        /// With force true, the release runs even during a flow. Without force, a running flow only
        /// produces a PASSENGERS error and nothing is released or sent.
        /// </summary>
        public void ReleaseAllPassengersRequests(bool force = false)
        {
            if (!isPassengersFlow || force)
            {
                busStopManager.ReleaseAllRequests();

                if (OnReleaseAllPassengersRequests != null)
                    OnReleaseAllPassengersRequests();

                networkMessageService.ClientSendMessageToServer(NetMessageType.RELEASE_PASSENGERS,
                    new EmptyNetMessage());
            }
            else
            {
                networkMessageService.ClientSendErrorMessage(NetError.PASSENGERS);
            }
        }
        
        /// <summary>
        /// Sends two BOARD_PASSENGERS messages carrying the values 1 and then 0.
        /// </summary>
        public void ReleaseUploadRequests()
        {
            networkMessageService.ClientSendMessageToServer(NetMessageType.BOARD_PASSENGERS, new IntNetMessage(1));
            networkMessageService.ClientSendMessageToServer(NetMessageType.BOARD_PASSENGERS, new IntNetMessage(0));
        }

        /// <summary>
        /// The order is: unblock the vehicle parts, force the transfer to complete, clear the flow
        /// flag, force-release all requests, restart the flow, then drop all vehicle syncs. The
        /// release uses force, so it does not depend on the flag's state.
        /// </summary>
        public void ResetAll()
        {
            if (ramp != null)
            {
                ramp.ForceUnblock();
                ramp.ResetInputControl();
            }
            doors.ForceUnblock();
            brakes.ForceUnblock();
            
            passengersFlow.ForceCompleteTransfer();
            isPassengersFlow = false;
            ReleaseAllPassengersRequests(true);
            passengersFlow.ForceStart();
            syncHandler.RemoveAllSyncsFromVehicle();
        }

        #endregion

        #region Network Messages

        /// <summary>
        /// BOARD_PASSENGERS, UNBOARD_PASSENGERS and RELEASE_PASSENGERS are registered for server
        /// broadcast to others, so sending them to the server relays them. The pieces request gets
        /// a real server handler.
        /// </summary>
        private void SubscribeToNetMessages()
        {
            networkMessageService.RegisterServerBroadcastOthers<IntNetMessage>(NetMessageType.BOARD_PASSENGERS);
            networkMessageService.RegisterServerBroadcastOthers<IntNetMessage>(NetMessageType.UNBOARD_PASSENGERS);
            networkMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.RELEASE_PASSENGERS);

            networkMessageService.RegisterServerMessageHandler(NetMessageType.PIECES_PASSENGERS_REQUEST,
                OnPiecesPassengerRequested);
        }

        private void SubscribeToEvents()
        {
            passengersFlow.OnStartFlow += OnPassengersFlowOnOnStartFlow;
            passengersFlow.OnFinishFlow += OnPassengersFlowOnOnFinishFlow;
            passengersFlow.OnBoardingCompleted += OnBoardingCompletedToPI;
            passengersFlow.OnUnboardingCompleted += OnUnboardingCompletedToPI;
        }

        private void UnsubscribeToEvents()
        {
            passengersFlow.OnStartFlow -= OnPassengersFlowOnOnStartFlow;
            passengersFlow.OnFinishFlow -= OnPassengersFlowOnOnFinishFlow;
            passengersFlow.OnBoardingCompleted -= OnBoardingCompletedToPI;
            passengersFlow.OnUnboardingCompleted -= OnUnboardingCompletedToPI;
        }

        private void OnUnboardingCompletedToPI(PassengerType passenger)
        {
            networkMessageService.ClientSendMessageToServer(NetMessageType.UNBOARD_PASSENGERS, new IntNetMessage((int)passenger)); 
        }

        private void OnBoardingCompletedToPI(PassengerType passenger)
        {
            networkMessageService.ClientSendMessageToServer(NetMessageType.BOARD_PASSENGERS, new IntNetMessage((int)passenger)); 
        }

        private void OnPassengersFlowOnOnFinishFlow()
        {
            isPassengersFlow = false;
        }

        private void OnPassengersFlowOnOnStartFlow()
        {
            isPassengersFlow = true;
        }

        /// <summary>
        /// Builds one entry per passenger from the factory. Each entry holds the passenger's netId
        /// and every PieceDescriptor netId below it, including inactive children. The Length field
        /// matches that count, and status records whether the passenger was active in the
        /// hierarchy. The list and its count go out as PIECES_PASSENGERS_RESPONSE, and receivers
        /// reject the reply if the two do not match.
        /// </summary>
        private void OnPiecesPassengerRequested(NetworkMessage message)
        {
            List<PiecesPassengerData> datasID = new List<PiecesPassengerData>();
            foreach (var passenger in passengerFactoryService.GetAllPassengers())
            {
                PiecesPassengerData data = new PiecesPassengerData();
                data.PassengerId = passenger.gameObject.GetComponent<NetworkIdentity>().netId;
                List<PieceDescriptor> childrends = passenger.GetComponentsInChildren<PieceDescriptor>(true).ToList();
                data.Length = childrends.Count;
                foreach (var pieces in childrends)
                {
                    data.PiecesPassengerId.Add(pieces.gameObject.GetComponent<NetworkIdentity>().netId);
                }
                data.status = passenger.gameObject.activeInHierarchy;
                datasID.Add(data);
            }
            networkMessageService.ServerSendMessageToOthers(NetMessageType.PIECES_PASSENGERS_RESPONSE, new PiecesPassengersNetMessage(datasID, datasID.Count));
        }

        #endregion

        /// <summary>
        /// Skips every tick until InitializeInScene has marked the service ready.
        /// </summary>
        private void Update()
        {
            if (IsServiceReady == false)
            {
                return;
            }

            foreach (var updateableManager in updateableManagers)
            {
                updateableManager.OnUpdate();
            }
        }
    }
}
