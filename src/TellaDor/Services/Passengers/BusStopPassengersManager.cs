/*
 * Owns one BusStopPassengers per bus stop descriptor and routes requests to the stop that is
 * currently selected. While no stop is selected, stop requests and near notices are buffered in
 * flags and a set. SelectBusStop replays them on the new stop before hooking its events.
 * ForgetBusStop copies the stop's request state back into the flags, unhooks the events, releases
 * the stop's passengers and clears the selection. Init must run before any selection, and Finish
 * disposes every stop.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TellaDor.Services.Passengers
{
    public class BusStopPassengersManager : MonoBehaviour, IBusStopPassengersManager
    {
        /// <summary>
        /// Built in Init and keyed by the descriptors passed there, so SelectBusStop and Near throw
        /// KeyNotFoundException for any other descriptor.
        /// </summary>
        private Dictionary<BusStopPassengersDescriptor, IBusStopPassengers> busStopPassengers;
        private IPassengerFactoryService factory;

        /// <summary>
        /// Buffered stop requests per type, used while no stop is selected and replayed by
        /// SelectBusStop.
        /// </summary>
        private bool requestStopCommonDirty;
        private bool requestStopHandicappedDirty;

        /// <summary>
        /// Stops reported near while none was selected. Only the stop selected next is acted on,
        /// and then the set is cleared.
        /// </summary>
        private HashSet<BusStopPassengersDescriptor> nearBusStopDirty;

        [Zenject.Inject]
        private void Inject(IPassengerFactoryService factory)
        {
            this.factory = factory;
        }

        public void Init(IEnumerable<BusStopPassengersDescriptor> busStops)
        {
            this.busStopPassengers = new Dictionary<BusStopPassengersDescriptor, IBusStopPassengers>();

            foreach (var busStop in busStops)
            {
                var passengers = BusStopPassengers.Create(factory, busStop);
                this.busStopPassengers.Add(busStop, passengers);
            }

            this.nearBusStopDirty = new HashSet<BusStopPassengersDescriptor>();
        }

        public IBusStopPassengers SelectedStop { get; private set; }

        public void SelectBusStop(BusStopPassengersDescriptor busStop)
        {
            this.SelectedStop = this.busStopPassengers[busStop];
            // SetNear runs before the replayed requests so that passengers spawned by those
            // requests are halted at once.
            if (this.nearBusStopDirty.Contains(busStop))
            {
                this.SelectedStop.SetNear();
                this.nearBusStopDirty.Clear();
            }

            if (this.requestStopCommonDirty)
            {
                this.SelectedStop.RequestStop(PassengerType.Common);
                this.requestStopCommonDirty = false;
            }

            if (this.requestStopHandicappedDirty)
            {
                this.SelectedStop.RequestStop(PassengerType.Handicapped);
                this.requestStopHandicappedDirty = false;
            }
            // The events are hooked last, so passengers spawned by the replayed requests above are
            // added before the hook and do not reach OnAddPassenger.
            this.SubscribeToTransferEvents();
        }

        public void ForgetBusStop()
        {
            // The request state is saved before the release, because BecomeInvisible clears the
            // stop's requests. The next selected stop receives the saved requests through
            // SelectBusStop.
            this.requestStopCommonDirty = SelectedStop.IsStopRequested(PassengerType.Common);
            this.requestStopHandicappedDirty = SelectedStop.IsStopRequested(PassengerType.Handicapped);
            this.UnsubscribeToTransferEvents();
            this.SelectedStop.BecomeInvisible();
            this.SelectedStop = null;
            this.nearBusStopDirty.Clear();
        }

        public void Near(BusStopPassengersDescriptor busStop)
        {
            if (!HasSelectedStop())
            {
                nearBusStopDirty.Add(busStop);
                return;
            }
            // While a stop is selected, notices for any other stop are ignored.
            if (SelectedStop == busStopPassengers[busStop])
            {
                SelectedStop.SetNear();
            }
        }

        public void StopHalt()
        {
            // Needs a selected stop, and only that stop's boarding passengers are enumerated.
            foreach (var passenger in this.SelectedStop)
            {
                passenger.AnimationController.StopHalt();
            }
        }

        public void DisableCollisions()
        {
            // Needs a selected stop, and only that stop's boarding passengers are enumerated.
            foreach (var passenger in this.SelectedStop)
            {
                passenger.DisableCollisions();
            }
        }

        #region events

        public event Action<PassengerType> OnBoardingStart;
        public event Action<PassengerType> OnBoardingCompleted;
        public event Action<IPassenger> OnAddPassenger;

        #endregion

        #region transferStopRequest

        public bool AnyRequest()
        {
            // Goes through IsStopRequested, so it reads either the selected stop or the buffered
            // flags.
            return IsStopRequested(PassengerType.Common) || IsStopRequested(PassengerType.Handicapped);
        }

        public void RequestStop(PassengerType passengerType)
        {
            if (HasSelectedStop())
            {
                this.SelectedStop.RequestStop(passengerType);
                return;
            }
            // Without a selected stop, the request is only recorded, and a type other than the two
            // known ones is ignored.
            if (passengerType == PassengerType.Common)
            {
                this.requestStopCommonDirty = true;
                return;
            }
            if (passengerType == PassengerType.Handicapped)
            {
                this.requestStopHandicappedDirty = true;
                return;
            }
        }

        public void ClearRequest(PassengerType passengerType)
        {
            if (HasSelectedStop())
            {
                this.SelectedStop.ClearRequest(passengerType);
                return;
            }
            if (passengerType == PassengerType.Common)
            {
                this.requestStopCommonDirty = false;
                return;
            }
            if (passengerType == PassengerType.Handicapped)
            {
                this.requestStopHandicappedDirty = false;
                return;
            }
        }

        public void ForceCompleteTransfer()
        {
            // Does nothing while no stop is selected and leaves the buffered flags as they are.
            if (HasSelectedStop())
            {
                this.SelectedStop.ForceCompleteTransfer();
            }
        }

        public bool IsStopRequested(PassengerType type)
        {
            if (HasSelectedStop())
            {
                return this.SelectedStop.IsStopRequested(type);
            }
            if (type == PassengerType.Common)
            {
                return this.requestStopCommonDirty;
            }
            if (type == PassengerType.Handicapped)
            {
                return this.requestStopHandicappedDirty;
            }
            return false;
        }

        #endregion

        private bool HasSelectedStop()
        {
            return this.SelectedStop != null;
        }

        private void SubscribeToTransferEvents()
        {
            this.SelectedStop.OnTransferStart += HandleTransferStart;
            this.SelectedStop.OnTransferCompleted += HandleTransferCompleted;
            this.SelectedStop.OnAddPassenger += HandleAddPassenger;
        }

        private void UnsubscribeToTransferEvents()
        {
            this.SelectedStop.OnTransferStart -= HandleTransferStart;
            this.SelectedStop.OnTransferCompleted -= HandleTransferCompleted;
            this.SelectedStop.OnAddPassenger -= HandleAddPassenger;
        }

        private void HandleTransferStart(PassengerType type)
        {
            OnBoardingStart?.Invoke(type);
        }

        private void HandleTransferCompleted(PassengerType type)
        {
            OnBoardingCompleted?.Invoke(type);
        }

        private void HandleAddPassenger(IPassenger passenger)
        {
            OnAddPassenger?.Invoke(passenger);
        }

        public void Init()
        {

        }

        public void Finish()
        {
            // Returns early if Init never ran or Finish already ran, because the map is set to
            // null after disposing.
            if (busStopPassengers == null)
            {
                return;
            }
            foreach (var busStopPassenger in busStopPassengers)
            {
                busStopPassenger.Value.Dispose();
            }

            busStopPassengers.Clear();
            busStopPassengers = null;
        }
    }
}
