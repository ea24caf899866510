/*
 * Declares a passengers service manager that can remove all syncs from the vehicle.
 */
using TellaDor.Services.Passengers.Managers;

namespace TellaDor.Services.Passengers
{
    public interface IPassengersReceiverSyncHandler : IPassengersServiceManager
    {
        void RemoveAllSyncsFromVehicle();
    }
}
