/*
 * Keeps the vehicle's set of transform syncs in line with which passengers are on the bus. Init
 * subscribes to passenger additions on the bus and at the bus stop and registers every prop
 * passenger's TransformSync with the vehicle service. A passenger added to the bus has its sync
 * cached and registered, and one added to the stop has it uncached and unregistered. Injection
 * must precede Init, and the prop manager's Init must already have run, because Init enumerates
 * its props.
 */
using TellaDor.Services.Passengers.Managers;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class PassengersReceiverSyncHandler : MonoBehaviour, IPassengersReceiverSyncHandler, IPassengersServiceManager
    {
        private IBusStopPassengersManager busStop;
        private IBusPassengers bus;
        private IBusPropPassengersManager busProp;
        private IVehicleService vehicleService;

        #region CachedSyncs
        /// <summary>
        /// Holds only syncs of passengers that came onto the bus. Prop syncs are never added here,
        /// so RemoveAllSyncsFromVehicle leaves them registered.
        /// </summary>
        private List<TransformSync> cachedSyncs;
        #endregion CachedSyncs

        [Inject]
        public void Inject(IBusStopPassengersManager busStop, IBusPassengers bus, IBusPropPassengersManager bP, IVehicleService vehicle)
        {
            this.busStop = busStop;
            this.bus = bus;
            this.busProp = bP;
            vehicleService = vehicle;
        }

        public void Init()
        {
            #region InitCachedSyncs
            cachedSyncs = new List<TransformSync>();
            #endregion InitCachedSyncs

            bus.OnAddPassenger += HandleAddPassengerOnBus;
            busStop.OnAddPassenger += HandleAddPassengerOnBusStop;
            AddPropsToVehicle();
        }

        private void AddPropsToVehicle()
        {
            foreach(PassengerDescriptor propDescriptor in busProp)
            {
                // Prop syncs are looked up on the descriptor's own object, whereas passenger syncs
                // are found among children.
                var sync = propDescriptor.GetComponent<TransformSync>();
                vehicleService.AddTransformSync(sync);
            }
        }

        private void HandleAddPassengerOnBus(IPassenger p)
        {
            // Expects a concrete Passenger, obtained by an as cast.
            DoSyncStuffWhenEnteringTheBus(p as Passenger);
        }

        private void HandleAddPassengerOnBusStop(IPassenger p)
        {
            DoSyncStuffWhenEnteringTheBusStop(p as Passenger);
        }

        private void DoSyncStuffWhenEnteringTheBus(Passenger passenger)
        {
            TransformSync transformSync = passenger.GetComponentInChildren<TransformSync>();
            cachedSyncs.Add(transformSync);
            vehicleService.AddTransformSync(transformSync);
        }

        private void DoSyncStuffWhenEnteringTheBusStop(Passenger passenger)
        {
            TransformSync transformSync = passenger.GetComponentInChildren<TransformSync>();
            // Remove returns false if the sync was never cached, for example for a passenger that
            // was never added to the bus.
            cachedSyncs.Remove(transformSync);
            vehicleService.RemoveTransformSync(transformSync);
        }

        /// <summary>
        /// Leaves cachedSyncs unchanged, so a later call unregisters the same syncs again.
        /// </summary>
        public void RemoveAllSyncsFromVehicle()
        {
            foreach (var transformSync in cachedSyncs)
            {
                vehicleService.RemoveTransformSync(transformSync);
            }
        }

        public void Finish()
        {
            bus.OnAddPassenger -= HandleAddPassengerOnBus;
            busStop.OnAddPassenger -= HandleAddPassengerOnBusStop;
        }
    }
}
