/*
 * Extends the passenger collection with per-type counts, transfers, release, stop requests and
 * transfer events, so handicapped and common passengers can be handled separately.
 */
using System;

namespace TellaDor.Services.Passengers
{
    public interface IPassengersWithHandicapped : IPassengers
    {
        int CountToBeTransferred(PassengerType type);
        int CountFreePlaces(PassengerType type);
        int CountBy(PassengerType type);
        /// <summary>
        /// This overload splits one transfer into separate common and handicapped counts.
        /// </summary>
        void TransferTo(IPassengers otherPassengers, int commonCount, int handicappedCount);
        void TransferTo(IPassengers otherPassengers, PassengerType type, int count);       
        void Release(PassengerType type, int count);
        void RequestStop(PassengerType type);
        bool IsStopRequested(PassengerType type);
        bool AnyStopRequest();
        void ClearRequest(PassengerType type);
        int TrasferingCount(PassengerType type);
        bool AllTransferedBy(PassengerType type);
        event Action<PassengerType> OnTransferStart;
        event Action<PassengerType> OnTransferCompleted;
    }
}
