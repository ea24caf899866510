/*
 * Declares an indexable, enumerable group of passengers with its own graph and place managers, a
 * stop request, a free-place count and transfer state.
 */
using System;
using PathFinding;

namespace TellaDor.Services.Passengers
{
    public interface IPassengersSection : IStopRequest, System.Collections.Generic.IEnumerable<IPassenger>
    {
        GraphManager GraphManager { get; }
        PlaceManager PlaceManager { get; }
        int TransferingCount { get; }
        bool AllTransfered { get; }
        bool IsEmpty { get; }
        bool Any { get; }
        int CountFreePlaces();
        IPassenger this[int index] { get; }
        void Add(IPassenger p);
        void Remove(IPassenger p);
        /// <summary>
        /// Transfer takes a count, a receiver and an action that is invoked with individual
        /// passengers.
        /// </summary>
        void Transfer(int count, IPassengerReceiver receiver, Action<IPassenger> transferAction);

        event Action OnTransferStart;
        event Action OnTransferCompleted;
    }
}
