/*
 * Shows prop passengers on the main vehicle according to how full its cargo is. Injection supplies
 * the factory, vehicle service and transform parent. Init reads the passengers descriptor and the
 * cargo from the main vehicle, so the vehicle must exist by then. It subscribes to load changes
 * and spawn completion, builds the prop creator under the transform parent's root and applies the
 * current fill level. Each event re-reads the fill level and hands it to the creator, and Finish
 * expects Init to have run because it unsubscribes both handlers and disposes the creator.
 */
using TellaDor.Services.Passengers.Managers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Passengers
{
    public class BusPropPassengersManager : MonoBehaviour, IBusPropPassengersManager, IPassengersServiceManager
    {
        private IPassengerFactoryService factory;
        private IVehicleService vehicleService;
        private IBusTransformParent transformParent;
        private ICargo cargo;

        private PropPassengersCreator propPassengersCreator;

        #region IEnumerable implementation
        /// <summary>
        /// Delegates to the creator, so enumeration is only valid after Init has assigned
        /// propPassengersCreator.
        /// </summary>
        public IEnumerator<PassengerDescriptor> GetEnumerator() => propPassengersCreator.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion IEnumerable implementation

        [Inject]
        private void Inject(IPassengerFactoryService factory, IBusTransformParent transformParent, IVehicleService vehicleService)
        {
            this.factory = factory;
            this.vehicleService = vehicleService;
            this.transformParent = transformParent;
        }

        public void Init()
        {
            PassengersDescriptor descriptor = vehicleService.MainVehicle.GetComponentInVehicle<PassengersDescriptor>();
            cargo = vehicleService.MainVehicle.GetComponentInVehicle<ICargo>();

            cargo.OnLoadChanged += HandleLoadChanged;
            vehicleService.OnCompletedSpawn += HandleCompletedSpawn;
            // The creator is attached under the shared root, so that root must already exist when
            // Init runs.
            propPassengersCreator = PropPassengersCreator.Create(descriptor.propPassengers, factory, transformParent.Root);
            // Applies the current load once right away, so the props match it without waiting for
            // the first event.
            UpdatePassengers();
        }

        private void HandleLoadChanged()
        {
            UpdatePassengers();
        }

        private void HandleCompletedSpawn()
        {
            UpdatePassengers();
        }

        private void UpdatePassengers()
        {
            // The raw fill level goes straight to the creator, and no scaling or clamping happens
            // here.
            var fillLevel = cargo.FillLevel();
            propPassengersCreator.Enable(fillLevel);
        }

        public void Finish()
        {
            cargo.OnLoadChanged -= HandleLoadChanged;
            vehicleService.OnCompletedSpawn -= HandleCompletedSpawn;
            propPassengersCreator.Dispose();
        }
    }
}
