/*
 * Sends the infraction event whenever the perception controller reports that the main vehicle has
 * stepped on a reserved node. The check runs on entry and on every frame after it. Finish is never
 * called, so the action stays active until the FSM leaves the state. Perception arrives
 * asynchronously after injection, and until then nothing is sent.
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
    /// Gets feedback when it has stepped on reserved node
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when it has stepped on reserved node")]
    public class StepOnReservedNode : FsmStateAction
    {
        #region Public Fields

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;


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
            // The ready callback may fire later than injection, so early checks see a null
            // perception and stay silent.
            this.vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        #endregion PostInject Function

        #region PlayMaker Functions

        public override void Reset()
        {
            eventTarget = null;
            sendInfractionEvent = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            CheckYield();
        }

        public override void OnUpdate()
        {
            CheckYield();
        }

        #endregion PlayMaker Functions

        #region Other Functions

        /// <summary>
        /// There is no latch: the event is sent again on every frame the flag stays true, until the
        /// FSM changes state.
        /// </summary>
        private void CheckYield()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception) &&
                vehiclePerception.HasSteppedOnReservedNode)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
            }
        }

        #endregion Other Functions
    }
}
