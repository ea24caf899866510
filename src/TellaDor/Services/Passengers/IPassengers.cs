/*
 * Declares an enumerable passenger collection that can receive passengers, transfer all or a given
 * count of them to another collection, and force pending transfers to finish.
 */
using System;

namespace TellaDor.Services.Passengers
{
    public interface IPassengers : IPassengerReceiver, IGraphManagerGetter, IPlaceManagerGetter, System.Collections.Generic.IEnumerable<IPassenger>
    {
        void TransferTo(IPassengers otherPassengers);
        void TransferTo(IPassengers otherPassengers, int count);
        void ForceCompleteTransfer();
        bool AllTransfered { get; }
        int Count { get; }
        event Action<IPassenger> OnAddPassenger;
    }
}
