/*
 * Sends an event on every frame the perception controller reports the main vehicle in a correct
 * lane. OnEnter performs no check, so the first test happens on the first OnUpdate, and the action
 * never finishes by itself. Nothing is sent before the vehicle-ready callback sets the perception
 * reference.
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
    /// Gets feedback when vehicle is in a correct lane
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when vehicle is in a correct lane")]
    public class UsingCorrectLane : FsmStateAction
    {
        #region Public Fields

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        #endregion Public Fields

        #region Private Fields

        private IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        #endregion Private Fields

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
            // No check here: a vehicle already in a correct lane on entry is reported one frame
            // later, by OnUpdate.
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
            // UsingLaneReserved is the mirror of this check and fires on the opposite value of
            // IsInCorrectLane; with perception available, exactly one of the two fires each frame.
            if (ObjectUtil.IsNotNull(vehiclePerception) &&
                vehiclePerception.IsInCorrectLane)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }

        #endregion Other Functions
    }
}
