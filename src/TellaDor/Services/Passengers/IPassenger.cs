/*
 * Declares one passenger. It boards or unboards using a graph and a place manager, reserves and
 * releases places, toggles collisions and signals when its transfer completes.
 */
using TellaDor.HUD;
using System;
using PathFinding;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public interface IPassenger
    {
        void Unboard(GraphManager graphManager, PlaceManager placeManager);
        void Board(GraphManager graphManager, PlaceManager placeManager);
        void SetParent(Transform parent, bool reset);
        void SetPositionAndRotation(Vector3 position, Quaternion rotation);
        void ReservePlace(Place p);
        void ReleasePlace();
        IPassengerAnimationController AnimationController { get; }
        PassengerType Type { get; }
        bool DoHalt { get; set; }
        /// <summary>
        /// The event passes the passenger itself, so one handler can serve many passengers.
        /// </summary>
        event Action<IPassenger> onTransferCompleted;
        void EnableCollisions();
        void DisableCollisions();
    }
}
