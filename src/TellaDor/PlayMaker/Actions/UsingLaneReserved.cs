/*
 * Sends an event on every frame the perception controller reports the main vehicle outside a
 * correct lane. As with UsingCorrectLane, OnEnter does no check and Finish is never called. The
 * perception reference is set only by the vehicle-ready callback registered in PostInject.
 */
#region Namespaces

using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

#endregion Namespaces

namespace TellaDor.PlayMaker.Actions
{
    #region Summary

    /// <summary>
    /// Gets feedback when vehicle is in an incorrect lane
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when vehicle is in an incorrect lane")]
    public class UsingLaneReserved : FsmStateAction
    {
        #region Public Fields

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        #endregion Public Fields

        private IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        #region PostInject Function

        [Inject]
        public void PostInject(IVehicleService _vehicleService)
        {
            this.vehicleService = _vehicleService;
            this.vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        #endregion PostInject Function

        #region PlayMaker Functions

        public override void OnEnter()
        {
            // Entering the state checks nothing, so the first event can come no earlier than the
            // first OnUpdate.
            base.OnEnter();
        }

        public override void OnUpdate()
        {
            CheckLane();
        }

        #endregion PlayMaker Functions

        #region Other Functions

        private void CheckLane()
        {
            // With perception missing nothing is sent, so before the vehicle is ready neither this
            // action nor UsingCorrectLane fires.
            if (ObjectUtil.IsNotNull(vehiclePerception) &&
                !vehiclePerception.IsInCorrectLane)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }

        #endregion Other Functions
    }
}
