/*
 * Declares a manager over the bus stops passed to Init. It selects or forgets one stop, reacts
 * when a stop is near, and tracks stop requests per passenger type.
 */
using TellaDor.Services.Passengers.Managers;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Services.SceneryService;

namespace TellaDor.Services.Passengers
{
    public interface IBusStopPassengersManager : IPassengersServiceManager
    {
        void Init(IEnumerable<BusStopPassengersDescriptor> busStops);
        /// <summary>
        /// Exposes the passengers of the selected stop as an IBusStopPassengers.
        /// </summary>
        IBusStopPassengers SelectedStop { get; }

        void SelectBusStop(BusStopPassengersDescriptor busStop);

        void ForgetBusStop();

        void Near(BusStopPassengersDescriptor busStop);

        void StopHalt();

        void DisableCollisions();

        bool AnyRequest();

        void RequestStop(PassengerType passengerType);
        bool IsStopRequested(PassengerType type);
        void ClearRequest(PassengerType type);
        event Action<PassengerType> OnBoardingStart;
        event Action<PassengerType> OnBoardingCompleted;
        /// <summary>
        /// The added passenger is passed to handlers, so one handler can serve every stop.
        /// </summary>
        event Action<IPassenger> OnAddPassenger;
        void ForceCompleteTransfer();
    }
}
