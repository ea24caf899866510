/*
 * A pooled passenger whose boarding and unboarding are run by a PlayMaker state machine. Board and
 * Unboard write the graph and place managers into FSM object variables, then fire the matching
 * event. The component also keeps the passenger's reserved place, type and animator, and switches
 * its collider on and off.
 */
using PathFinding;
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public class Passenger : MonoBehaviour, IPassenger
    {
        public event System.Action<IPassenger> onTransferCompleted;

        [SerializeField]
        private PlayMakerFSM fsm;

        [SerializeField]
        private PassengerCollider passengerCollider;

        public IPassengerAnimationController AnimationController { get; private set; }
        public PassengerType Type { get; private set; }

        /// <summary>
        /// The place taken through ReservePlace, or null when none is held.
        /// </summary>
        private Place myPlace;

        public bool DoHalt { get; set; }

        public void Setup(PassengerAnimationController animationController, PassengerType type)
        {
            Type = type;
            AnimationController = animationController;
            SetVariableInFsm("Animator", animationController);
        }

        public void Board(GraphManager graphManager, PlaceManager placeManager)
        {
            // The variables are written before the event is sent, so the state entered on BOARD
            // reads the new managers. The variable names must match those defined on the FSM.
            SetVariableInFsm("GraphManager", graphManager);
            SetVariableInFsm("PlaceManager", placeManager);
            fsm.SendEvent("BOARD");
        }

        public void Unboard(GraphManager graphManager, PlaceManager placeManager)
        {
            SetVariableInFsm("GraphManager", graphManager);
            SetVariableInFsm("PlaceManager", placeManager);
            fsm.SendEvent("UNBOARD");
        }

        public void ReservePlace(Place p)
        {
            this.myPlace = p;
            this.myPlace.Reserve();
        }

        public void ReleasePlace()
        {
            // Handles the case of no reserved place, so calling it twice or before ReservePlace
            // only resets the field.
            if (this.myPlace != null)
            {
                this.myPlace.Release();
            }
            this.myPlace = null;
        }

        public void SetParent(Transform parent, bool reset = false)
        {
            transform.SetParent(parent);
            if (reset)
            {
                TransformUtils.ResetLocalTransform(transform);
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }

        private void SetVariableInFsm(string variableName, Object value)
        {
            fsm.FsmVariables.GetFsmObject(variableName).Value = value;
        }

        public void NotifyOnTransferCompleted()
        {
            onTransferCompleted?.Invoke(this);
        }

        public void EnableCollisions()
        {
            passengerCollider.EnableCollisions();
        }

        public void DisableCollisions()
        {
            passengerCollider.DisableCollisions();
        }
    }
}
