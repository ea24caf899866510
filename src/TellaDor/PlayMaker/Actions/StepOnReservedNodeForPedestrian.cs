/*
 * Sends the infraction event whenever the perception controller reports the main vehicle on a
 * pedestrian crossing, checking on entry and every frame. Finish is never called, so checking
 * continues until the FSM leaves the state. Nothing is sent until the vehicle-ready callback
 * registered in PostInject sets the perception reference.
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
    /// Gets feedback when it has stepped on reserved node for one pedestrian
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when it has stepped on reserved node for one pedestrian")]
    public class StepOnReservedNodeForPedestrian : FsmStateAction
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
            this.vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            // Captures the main vehicle's perception controller once; every later check reuses
            // this reference.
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

        private void CheckYield()
        {
            // Reads HasSteppedOnPedestrianCrossing rather than HasSteppedOnReservedNode, and sends
            // the event again on each frame the flag is true.
            if (ObjectUtil.IsNotNull(vehiclePerception) &&
                vehiclePerception.HasSteppedOnPedestrianCrossing)
            {
                Fsm.Event(eventTarget, sendInfractionEvent);
            }
        }

        #endregion Other Functions
    }
}
