/*
 * Sets an FSM bool to true when the main vehicle's rigidbody reports a collision during this
 * state. The vehicle is captured in a ready callback registered at injection. Entry attaches the
 * handler if the vehicle is already known, and each update retries until the handler is attached;
 * exit detaches it and clears assign.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Set true FsmBool when a Collision occurs")]
    public class OnCollision : FsmStateAction
    {
        public FsmBool Collision;
        bool assign = false;
        IVehicle query;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() =>
            {
                query = vehicleService.MainVehicle.Dynamics;
            });
        }

        public override void OnEnter()
        {
            if (query.IsNotNull())
            {
                query.VehicleRigidbody.OnVehicleCollision += AtCollision;
                assign = true;
            }
        }

        public override void OnUpdate()
        {
            if (!assign && query.IsNotNull())
            {
                query.VehicleRigidbody.OnVehicleCollision += AtCollision;
                assign = true;
            }
        }

        public override void OnExit()
        {
            if (query.IsNotNull())
            {
                query.VehicleRigidbody.OnVehicleCollision -= AtCollision;
                assign = false;
            }
        }

        void AtCollision(CollisionData collisionData)
        {
            // Nothing in this action sets the bool back to false.
            Collision.Value = true;
        }
    }
}
