/*
 * Declares a manager updated through OnUpdate that tracks board requests per passenger type, gives
 * the next bus stop, and raises events when a stop is selected or nearby.
 */
using System;
using TellaDor.Services.Passengers.Managers;

namespace TellaDor.Services.Passengers
{
    public interface IBusStopManager : IPassengersServiceManager, IPassengersServiceUpdateManager
    {
        void BoardPassengersRequest(PassengerType passengerType);
        void ReleaseAllRequests();
        BusStopPassengersDescriptor GetNextBusStop();
        event Action<BusStopPassengersDescriptor> OnBusStopSelected;
        event Action<BusStopPassengersDescriptor> OnBusStopNearby;
        bool IsUploadRequested(PassengerType type);
    }
}
