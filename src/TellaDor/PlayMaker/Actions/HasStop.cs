/*
 * Sends an event when the perception controller reports a stop that the main vehicle is
 * approaching. The perception reference is set by the vehicle-ready callback registered after
 * injection; until then, and whenever no stop is present, nothing is sent. With everyFrame off,
 * only the single OnEnter check runs before Finish.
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
    /// Gets feedback when exists a stop
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a stop")]
    public class HasStop : FsmStateAction
    {
        #region Public Fields

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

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
            // The ready callback may come later than injection, leaving vehiclePerception null for
            // the first checks.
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
            base.OnEnter();

            // Checked before Finish, so a stop already in Seen on entry still raises the event
            // when everyFrame is off.
            CheckStop();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            CheckStop();
        }

        #endregion PlayMaker Functions

        #region Other Functions

        /// <summary>
        /// Fires only while the stop's status is Seen (still approaching); Doing or Finished sends nothing.
        /// </summary>
        private void CheckStop()
        {
            // The null test comes first, so the stop properties are read only after the vehicle is
            // ready.
            if (ObjectUtil.IsNotNull(vehiclePerception) &&
                vehiclePerception.HasStop &&
                vehiclePerception.CurrentStopStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Seen)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }

        #endregion Other Functions
    }
}
