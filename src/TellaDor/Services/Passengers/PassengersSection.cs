/*
 * Holds an ordered list of passengers in one area, with its own place manager, graph manager and
 * stop request, created as a child game object by the static Create methods. Transfer hands
 * passengers from the front of the list to a transfer action and counts them as in flight. As each
 * one reports completion it leaves the list and goes to the receiver, and when the count reaches
 * zero OnTransferCompleted fires. TransferingCount and the list order must stay consistent,
 * because Transfer always takes indices starting at 0. ForceCompleteTransfer drops pending
 * completion handlers without moving anyone.
 */
using PathFinding;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class PassengersSection : MonoBehaviour, IPassengersSection, IStopRequest
    {
        public PlaceManager PlaceManager { get; private set; }
        public GraphManager GraphManager { get; private set; }

        private IPassengerReceiver passengerReceiver;
        private List<IPassenger> passengerList;
        private StopRequest stopRequest;

        public event Action OnTransferStart;
        public event Action OnTransferCompleted;

        public int TransferingCount { get; private set; }

        /// <summary>
        /// Creates a section with no places and no graph.
        /// </summary>
        public static PassengersSection Create(string name, Transform root)
        {
            return Create(name, root, Enumerable.Empty<PlaceDescriptor>(), null);
        }

        /// <summary>
        /// The child is attached and reset before Init, so the managers created by Init sit under
        /// an already positioned parent.
        /// </summary>
        public static PassengersSection Create(string name, Transform root, IEnumerable<PlaceDescriptor> places, Graph graph = null)
        {
            GameObject go = new GameObject(name);
            PassengersSection p = go.AddComponent<PassengersSection>();
            root.AddChildAndResetItsLocalPositionAndRotation(p.transform);
            p.Init(places, graph);
            return p;
        }
        private void Init(IEnumerable<PlaceDescriptor> places, Graph graph)
        {
            stopRequest = new StopRequest();
            passengerList = new List<IPassenger>();

            PlaceManager = PlaceManager.Create("Place Manager", transform, places);
            GraphManager = GraphManager.Create("Graph Manager", transform, graph);
        }

        public IPassenger this[int i] { get => passengerList[i]; }

        #region Transfer
        public void Transfer(int count, IPassengerReceiver receiver, Action<IPassenger> transferAction)
        {
            // A count equal to the in-flight count is ignored. Otherwise, count passengers from
            // the head of the list are handed over and added to TransferingCount.
            if (count == TransferingCount)
            {
                return;
            }
            // Only one receiver is kept, so a later Transfer replaces it for passengers still in
            // flight.
            passengerReceiver = receiver;

            // Computed before the count changes, so OnTransferStart fires only when going from
            // idle to transferring with a positive count and a subscriber.
            var startOriginTransfer = TransferingCount == 0 && count > 0 && OnTransferStart != null;
            for (int i = 0; i < count; i++)
            {
                var passenger = passengerList[i];
                transferAction(passenger);
                passenger.onTransferCompleted += OnPassengerTransferCompleted;
            }
            TransferingCount += count;
            if (startOriginTransfer)
            {
                OnTransferStart();
            }
        }

        /// <summary>
        /// Each completion decrements the count, unhooks the passenger, removes it from the list
        /// and passes it to the receiver. For example, with 2 in flight the second completion
        /// brings the count to 0 and raises OnTransferCompleted.
        /// </summary>
        private void OnPassengerTransferCompleted(IPassenger p)
        {
            TransferingCount--;
            p.onTransferCompleted -= OnPassengerTransferCompleted;
            passengerList.Remove(p);
            passengerReceiver.Receive(p);
            if (AllTransfered && OnTransferCompleted != null)
            {
                OnTransferCompleted();
            }
        }

        /// <summary>
        /// The start index is the in-flight count minus one, clamped to the last list index. For
        /// example, 3 in flight with 2 listed unhooks indices 1 and 0. Passengers stay in the list,
        /// and OnTransferCompleted is not raised.
        /// </summary>
        public void ForceCompleteTransfer()
        {
            var i = TransferingCount - 1;
            if (passengerList.Count <= i)
            {
                i = passengerList.Count - 1;
            }
            for (; i >= 0; i--)
            {
                passengerList[i].onTransferCompleted -= OnPassengerTransferCompleted;
            }
            TransferingCount = 0;
        }

        public bool AllTransfered => TransferingCount == 0;
        #endregion Transfer

        #region IEnumerable implementation
        public IEnumerator<IPassenger> GetEnumerator()
        {
            // Returns the list's own enumerator, so changing the list during enumeration throws.
            var enumerable = passengerList;
            return enumerable.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion IEnumerable implementation

        #region IPassengersSection implementation
        public bool IsEmpty => Count == 0;
        public int Count { get => passengerList.Count; }
        /// <summary>
        /// Count, IsEmpty and Any include passengers still in flight, since they leave the list
        /// only on completion.
        /// </summary>
        public bool Any { get => Count > 0; }

        public int CountFreePlaces()
        {
            return PlaceManager.CountFreePlaces();
        }

        /// <summary>
        /// Adding neither reserves a place nor changes the transfer count.
        /// </summary>
        public void Add(IPassenger p)
        {
            p.SetParent(transform, false);
            passengerList.Add(p);
        }

        public void Remove(IPassenger p)
        {
            passengerList.Remove(p);
        }
        #endregion IPassengersSection implementation

        #region IStopRequest
        /// <summary>
        /// The request flag lives in the separate StopRequest object created in Init.
        /// </summary>
        public void RequestStop()
        {
            stopRequest.RequestStop();
        }

        public void ClearRequest()
        {
            stopRequest.ClearRequest();
        }

        public bool IsStopRequested
        {
            get
            {
                return stopRequest.IsStopRequested;
            }
        }

        #endregion
    }
}
