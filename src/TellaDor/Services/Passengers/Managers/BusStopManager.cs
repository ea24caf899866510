/*
 * Tracks the scene's bus stops for the main vehicle and keeps one of them selected as the next
 * stop. Init finds every BusStopPassengersDescriptor, subscribes to the vehicle's perception
 * events and gives each stop a trigger box sized to the bus; detection and missing events then
 * maintain a list of perceived stops and an availability flag. While stops are available, OnUpdate
 * selects whatever perception reports as the next stop and notifies the optional passengers
 * manager and OnBusStopSelected. Init must run before OnUpdate, and Finish tears down passengers
 * and subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VehicleDynamics;
using Perception;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Passengers.Managers {

    public class BusStopManager : MonoBehaviour, IBusStopManager, IPassengersServiceManager, IPassengersServiceUpdateManager {

        public event Action<BusStopPassengersDescriptor> OnBusStopSelected;
        public event Action<BusStopPassengersDescriptor> OnBusStopNearby;

        /// <summary>
        /// Taken from the main vehicle in SubscribeToPerception and reused for unsubscribing and
        /// next-stop queries.
        /// </summary>
        private IVehiclePerceptionController _vehiclePerception;       
        [Inject] private IVehicleService _vehicleService;
        
        [Inject(Optional = true)] private IPassengerFactoryService _passengerFactoryService;
        [Inject(Optional = true)] private IBusStopPassengersManager passengersManager;
        [Inject(Optional = true)] private IBusPassengers busPassengers;

        private BusStopPassengersDescriptor[] _busStops;
        /// <summary>
        /// Set by OnBusStopDetected, cleared when perception has no stops left or when the tracked
        /// list empties.
        /// </summary>
        private bool _busStopsAvailable;
        private BusStopPassengersDescriptor busStopSelected;
        /// <summary>
        /// True only when bus passengers are injected and at least one of them requests a stop.
        /// </summary>
        private bool BusRequest => busPassengers != null && busPassengers.AnyStopRequest();
        /// <summary>
        /// Stops detected and not yet reported missing; it also marks that Init got past
        /// subscription, which Finish checks.
        /// </summary>
        private List<BusStopPassengersDescriptor> _busStopsInitialized;

        public void Init() {

            FindAllBusStops();

            // With no stops the component removes itself and returns before subscribing to
            // anything.
            if (_busStops == null || _busStops.Length == 0) {
                Destroy(this);
                return;
            }

            SubscribeToPerception();
            _busStopsInitialized = new List<BusStopPassengersDescriptor>();
            CreateBusStopBounds();
            CheckBusStopPassengers();
            passengersManager?.Init(_busStops);
        }
        
        /// <summary>
        /// Only logs errors; stops with missing board or unboard positions stay in use.
        /// </summary>
        private void CheckBusStopPassengers() {

            foreach (var t in _busStops) {
                if (t.boardPassengers.Count < 1) {
                    Debug.LogError("Bus stop with undefined positions for board passengers");
                }
                if (t.unboardPassengers.Count < 1) {
                    Debug.LogError("Bus stop with undefined positions for unboard passengers");
                }
            }
        }

        /// <summary>
        /// Only the first child of each boarding place is checked for a passenger descriptor.
        /// </summary>
        private void DestroyPassengers() {
            foreach (var t in _busStops) {
                foreach (var place in t.boardPassengers) {
                    if (place.transform.childCount > 0) {
                        _passengerFactoryService.DestroyPassenger(place.transform.GetChild(0).GetComponentInChildren<PassengerDescriptor>());
                    }
                }
            }
        }

        private void SubscribeToPerception() {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePerception.OnBusStopDetected += OnBusStopDetected;
            _vehiclePerception.OnBusStopMissing += OnBusStopMissing;
            _vehiclePerception.OnBusStopNearby += HandleBusStopNearby;
        }

        private void UnsubscribeToPerception() {
            _vehiclePerception.OnBusStopDetected -= OnBusStopDetected;
            _vehiclePerception.OnBusStopMissing -= OnBusStopMissing;
            _vehiclePerception.OnBusStopNearby -= HandleBusStopNearby;
        }

        private void FindAllBusStops() {

            _busStops = FindObjectsOfType<BusStopPassengersDescriptor>();
        }

        private void CreateBusStopBounds() {

            var sizeBus = _vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.Size;

            for (var i = 0; i < _busStops.Length; i++) {

                var box = _busStops[i].busStopCollider.gameObject.AddComponent<BoxCollider>();
                box.size = sizeBus + _busStops[i].marginBusStopArea;
                // For a size of (3, 4, 12) the center is (-1.5, 2, -6), so the box spans x -3 to
                // 0, y 0 to 4 and z -12 to 0 around the collider's origin.
                box.center = new Vector3(box.size.x * -1 / 2, box.size.y / 2, box.size.z * -1 / 2);
                box.isTrigger = true;
                _busStops[i].busStopCollider.gameObject.AddComponent<MultiTag>().AddTag(Tags.BusStop);
                _busStops[i].busStopCollider.gameObject.layer = LayerMask.NameToLayer("P_Obstacle");
                _busStops[i].busStopCollider.gameObject.AddComponent<RigidBodyObservable>();
                // The bounds copy the box's local center and size, so they are in the collider
                // object's local space.
                _busStops[i].busStopBounds = new Bounds(box.center, box.size);

                if (_busStops[i].busStopCollider.childCount > 0) {

                    // A first child, when present, is scaled to the box size.
                    _busStops[i].busStopCollider.GetChild(0).transform.localScale = box.size;
                }
            }
        }

        #region Update

        /// <summary>
        /// Both checks end in CheckNextStop; once one of them selects a stop, the other finds it
        /// already selected and returns, so at most one selection happens per update.
        /// </summary>
        public void OnUpdate() {
            CheckUnboarRequested();
            CheckBoardRequested();
        }

        private void CheckBoardRequested() {
            if (!_busStopsAvailable) {
                return;
            }

            CheckNextStop();
        }

        private void CheckNextStop() {
            var nextStop = _vehiclePerception.GetNextBusStopEntity;
            // Selection changes only when perception reports a non-null stop different from the
            // current one; a stop vanishing from perception is not cleared here.
            if (busStopSelected == nextStop || nextStop == null) {
                return;
            }
            SelectNextBusStop();
        }

        private void UpdatePassengerStatusBusStopMissing(BusStopPassengersDescriptor busStopMissing) {

            if (_busStopsInitialized.Contains(busStopMissing)) {
                _busStopsInitialized.Remove(busStopMissing);
            }

            // Availability drops only when the last tracked stop is removed.
            if (_busStopsInitialized.Count < 1) {
                _busStopsAvailable = false;
            }
        }

        private void CheckUnboarRequested() {

            if (!BusRequest || !_busStopsAvailable) {
                return;
            }

            CheckNextStop();
        }

        private void SelectNextBusStop() {

            //Update Next Selected
            busStopSelected = _vehiclePerception.GetNextBusStopEntity;

            passengersManager?.SelectBusStop(busStopSelected);

            if (OnBusStopSelected != null) {
                OnBusStopSelected(busStopSelected);
            }
        }
        #endregion

        #region Perception Events

        private void OnBusStopMissing(PassengersDescriptor busStop) {

            //Update BusStop Selected
            if (busStop == busStopSelected && busStopSelected != null) {
                busStopSelected = null;
                passengersManager?.ForgetBusStop();
            }

            // Availability follows perception here, apart from the tracked-list check that runs
            // next.
            if (!_vehiclePerception.HasBusStopEntities) {
                _busStopsAvailable = false;
            }

            // A descriptor of another type becomes null and is not found in the list, leaving only
            // the count check.
            UpdatePassengerStatusBusStopMissing(busStop as BusStopPassengersDescriptor);
        }

        private void OnBusStopDetected(BusStopPassengersDescriptor busStop) {

            _busStopsAvailable = true;
            if (!_busStopsInitialized.Contains(busStop)) {
                _busStopsInitialized.Add(busStop);
            }
        }

        private void HandleBusStopNearby(BusStopPassengersDescriptor busStop) {

            // The passengers manager hears about every nearby stop, while the event is raised only
            // for the selected one.
            passengersManager?.Near(busStop);

            if (busStop != busStopSelected) {
                return;
            }

            if (ObjectUtil.IsNotNull(OnBusStopNearby)) {
                OnBusStopNearby(busStop);
            }
        }
        #endregion

        #region Public

        public BusStopPassengersDescriptor GetNextBusStop() {
            return busStopSelected;
        }

        public void BoardPassengersRequest(PassengerType passengerType) {
            passengersManager.RequestStop(passengerType);
        }
        
        public bool IsUploadRequested(PassengerType type) {
            return passengersManager.IsStopRequested(type);
        }

        #endregion

        /// <summary>
        /// Clears both request types and drops the selected stop from the tracked list, which can
        /// turn availability off until a stop is detected again; busStopSelected itself is kept.
        /// </summary>
        public void ReleaseAllRequests() {
            passengersManager.ClearRequest(PassengerType.Common);
            passengersManager.ClearRequest(PassengerType.Handicapped);
            if (ObjectUtil.IsNotNull(busStopSelected)) {
                UpdatePassengerStatusBusStopMissing(busStopSelected);
            }
        }

        public void Finish() {
            if (_passengerFactoryService != null) {
                DestroyPassengers();
            }
            
            _busStops = null;

            // A null list means Init did not reach subscription or Finish already ran, so there is
            // nothing to unsubscribe.
            if (_busStopsInitialized == null) {
                return;
            }
            UnsubscribeToPerception();
            _busStopsInitialized.Clear();
            _busStopsInitialized = null;
        }

    }
}
