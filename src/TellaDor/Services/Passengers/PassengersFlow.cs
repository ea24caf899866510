/*
 * Coordinates boarding and unboarding between the passengers on the bus and those at the selected
 * bus stop, through public steps such as PrepareToFlow, Board and Unboard. Init instantiates the
 * FlowPassengerFsm prefab resource under this object, injects its actions and keeps its
 * PlayMakerFSM. It then subscribes to completion events, so each finished transfer clears the
 * matching stop request. The boarding and unboarding events are forwarded to the bus-stop manager
 * and the bus passengers, so subscribers attach to those objects. Transfers count how many
 * passengers want to move and hand them to the other side, and completion is polled through the
 * UnboardCompleted methods.
 */
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengersFlow : MonoBehaviour, IPassengersFlow, Managers.IPassengersServiceManager
    {
        private IBusPassengers busPassengers;
        private IBusStopPassengersManager busStopPassengersManager;
        private DiContainer _container;
        private GameObject _flowPassengerFsm;

        [SerializeField]
        private PlayMakerFSM fsm;

        /// <summary>
        /// True if the bus passengers or the bus-stop manager report a pending request.
        /// </summary>
        public bool AnyStopRequest()
        {
            return busPassengers.AnyStopRequest() || busStopPassengersManager.AnyRequest();
        }

        public event Action OnStartFlow;
        public event Action OnFinishFlow;

        /// <summary>
        /// Custom accessors forward handlers to busStopPassengersManager itself, so adding one
        /// requires Inject to have run.
        /// </summary>
        public event Action<PassengerType> OnBoardingStart
        {
            add { busStopPassengersManager.OnBoardingStart += value; }
            remove { busStopPassengersManager.OnBoardingStart -= value; }
        }

        public event Action<PassengerType> OnBoardingCompleted
        {
            add { busStopPassengersManager.OnBoardingCompleted += value; }
            remove { busStopPassengersManager.OnBoardingCompleted -= value; }
        }

        public event Action<PassengerType> OnUnboardingStart
        {
            add { busPassengers.OnUnboardingStart += value; }
            remove { busPassengers.OnUnboardingStart -= value; }
        }

        public event Action<PassengerType> OnUnboardingCompleted
        {
            add { busPassengers.OnUnboardingCompleted += value; }
            remove { busPassengers.OnUnboardingCompleted -= value; }
        }

        [Inject]
        private void Inject(IBusPassengers busPassengers, IBusStopPassengersManager busStopPassengersManager, DiContainer container)
        {
            this.busPassengers = busPassengers;
            this.busStopPassengersManager = busStopPassengersManager;
            _container = container;
        }

        public void Init()
        {
            CreateFsm();
            OnBoardingCompleted += HandleBoardingCompleted;
            OnUnboardingCompleted += HandleUnboardingCompleted;
        }

        private void CreateFsm()
        {
            // Prevents a repeated Init from creating a second FSM instance.
            if (_flowPassengerFsm != null)
                return;

            var nameOfFsm = "FlowPassengerFsm";
            Debug.Log($"Instantiating Flow FSM [{nameOfFsm}]");
            // Loads the prefab from Resources by name and instantiates it through the container,
            // so its components are injected and it is parented to this transform.
            _flowPassengerFsm = _container.InstantiatePrefabResource(nameOfFsm, transform);
            // The FSM actions are injected explicitly through FsmInjector after instantiation.
            _flowPassengerFsm.GetComponent<FsmInjector>().InjectFsmActions();

            // Replaces any serialized fsm reference with the instantiated one, which ForceFlow and
            // ForceStart use.
            fsm = _flowPassengerFsm.GetComponent<PlayMakerFSM>();
        }

        #region public API

        /// <summary>
        /// Turns off collisions of the bus-stop passengers and stops their halt gesture before
        /// transfers start.
        /// </summary>
        public void PrepareToFlow()
        {            
            busStopPassengersManager.DisableCollisions();
            busStopPassengersManager.StopHalt();
        }

        public void UnboardCommon()
        {
            Unboard(PassengerType.Common);
        }

        public void UnboardHandicapped()
        {
            Unboard(PassengerType.Handicapped);
        }

        /// <summary>
        /// Moves every bus passenger of this type that is counted as wanting to leave to the
        /// selected stop. The interface variable selects IPassengersWithHandicapped's TransferTo
        /// overload.
        /// </summary>
        public void Unboard(PassengerType passengerType)
        {
            var wouldLikeToUnboard = busPassengers.CountToBeTransferred(passengerType);
            IPassengersWithHandicapped transferer = busPassengers;
            transferer.TransferTo(busStopPassengersManager.SelectedStop, passengerType, wouldLikeToUnboard);
        }

        /// <summary>
        /// Unboards common and handicapped passengers in one TransferTo call, with a separate count
        /// for each.
        /// </summary>
        public void Unboard()
        {
            var wouldLikeToUnboard = busPassengers.CountToBeTransferred(PassengerType.Common);
            var wouldLikeToUnboardHandicapped = busPassengers.CountToBeTransferred(PassengerType.Handicapped);
            IPassengersWithHandicapped transferer = busPassengers;
            transferer.TransferTo(busStopPassengersManager.SelectedStop, wouldLikeToUnboard, wouldLikeToUnboardHandicapped);
        }

        /// <summary>
        /// Boards both types from the selected stop without first asking the bus to release places,
        /// unlike Board(PassengerType).
        /// </summary>
        public void Board()
        {
            IPassengersWithHandicapped busStop = busStopPassengersManager.SelectedStop;
            var wouldLikeToBoard = busStop.CountToBeTransferred(PassengerType.Common);
            var wouldLikeToBoardHandicapped = busStop.CountToBeTransferred(PassengerType.Handicapped);
            IPassengersWithHandicapped transferer = busStop;
            transferer.TransferTo(busPassengers, wouldLikeToBoard, wouldLikeToBoardHandicapped);

        }

        public void BoardCommon()
        {
            Board(PassengerType.Common);
        }

        public void BoardHandicapped()
        {
            Board(PassengerType.Handicapped);
        }

        /// <summary>
        /// Asks the bus to release the shortfall before transferring. For example, 5 waiting and 3
        /// free gives 2 to release, and all 5 are then transferred.
        /// </summary>
        public void Board(PassengerType passengerType)
        {
            IPassengersWithHandicapped stop = busStopPassengersManager.SelectedStop;

            var wouldLikeToBoard = stop.CountToBeTransferred(passengerType);
            var placeOnBoardToRelease = CalculatePlaceOnBoardToRelease(passengerType, busPassengers, wouldLikeToBoard);
            busPassengers.Release(passengerType, placeOnBoardToRelease);
            IPassengersWithHandicapped transferer = stop;
            transferer.TransferTo(busPassengers, passengerType, wouldLikeToBoard);
        }

        /// <summary>
        /// Returns how many boarders lack a free place and never goes negative. For example, 2
        /// wanting and 4 free gives max(-2, 0) = 0.
        /// </summary>
        private int CalculatePlaceOnBoardToRelease(PassengerType passengerType, IBusPassengers bus, int wouldLikeToBoard)
        {
            var freePlaces = bus.CountFreePlaces(passengerType);
            var diff = Mathf.Max(wouldLikeToBoard - freePlaces, 0);
            if (diff > 0)
            {
                return diff;
            }
            return 0;
        }


        #region UnboardCompleted
        /// <summary>
        /// Checks the selected stop, while the typed overload below checks the bus for one
        /// passenger type.
        /// </summary>
        public bool UnboardCompleted()
        {
            return busStopPassengersManager.SelectedStop.AllTransfered;
        }

        public bool UnboardCommonCompleted()
        {
            return UnboardCompleted(PassengerType.Common);
        }

        public bool UnboardHandicappedCompleted()
        {
            return UnboardCompleted(PassengerType.Handicapped);
        }

        public bool UnboardCompleted(PassengerType passengerType)
        {
            return busPassengers.AllTransferedBy(passengerType);
        }
        #endregion
        #endregion

        #region for test

        /// <summary>
        /// Test hooks that send named events to the instantiated FSM.
        /// </summary>
        public void ForceFlow()
        {
            fsm.SendEvent("FORCE FLOW");
        }

        public void ForceStart()
        {
            fsm.SendEvent("FORCE START");
        }

        #endregion

        #region ForceComplete

        /// <summary>
        /// Ends transfers on both sides and clears common and handicapped requests on both, so no
        /// request survives a forced completion.
        /// </summary>
        public void ForceCompleteTransfer()
        {
            busPassengers.ForceCompleteTransfer();
            busStopPassengersManager.ForceCompleteTransfer();
            busPassengers.ClearRequest(PassengerType.Common);
            busPassengers.ClearRequest(PassengerType.Handicapped);
            busStopPassengersManager.ClearRequest(PassengerType.Common);
            busStopPassengersManager.ClearRequest(PassengerType.Handicapped);
        }

        #endregion


        /// <summary>
        /// The null checks let these methods run when there are no subscribers.
        /// </summary>
        public void NotifyStartFlow()
        {
            if (OnStartFlow != null)
            {
                OnStartFlow();
            }
        }

        public void NotifyFinishFlow()
        {
            if (OnFinishFlow != null)
            {
                OnFinishFlow();
            }
        }

        /// <summary>
        /// A completed boarding clears that type's request at the stop, and a completed unboarding
        /// clears it on the bus.
        /// </summary>
        private void HandleBoardingCompleted(PassengerType passengerType)
        {
            busStopPassengersManager.ClearRequest(passengerType);
        }

        private void HandleUnboardingCompleted(PassengerType passengerType)
        {
            busPassengers.ClearRequest(passengerType);
        }

        /// <summary>
        /// Removes only the two handlers Init added; the FSM object stays in place.
        /// </summary>
        public void Finish()
        {
            OnBoardingCompleted -= HandleBoardingCompleted;
            OnUnboardingCompleted -= HandleUnboardingCompleted;
        }
    }
}
