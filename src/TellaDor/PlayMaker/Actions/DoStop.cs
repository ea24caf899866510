/*
 * Decides whether the driver stopped at a stop the main vehicle's perception controller reports,
 * and sends a continue or infraction event. The perception reference arrives only after Zenject
 * calls PostInject and the vehicle service reports its vehicle ready; until then every check sends
 * the continue event. OnEnter clears stopSuccess and checks once. With everyFrame set, OnUpdate
 * keeps checking, so a near-zero speed seen on any earlier frame counts when the stop status
 * reaches Doing.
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
    public class DoStop : FsmStateAction
    {
        #region Public Fields

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;

        [RequiredField]
        [Tooltip("The event to send when there is a correct stop.")]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [RequiredField]
        [Tooltip("Current vehicle speed.")]
        public FsmFloat speed;

        /// <summary>
        /// Compared with the absolute speed: with 0.27, speeds of -0.2 and 0.2 both count as
        /// stopped, while 0.3 does not.
        /// </summary>
        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Latches true on the first check with speed within tolerance and is cleared only in
        /// OnEnter, so speeding up afterwards does not undo a recorded stop.
        /// </summary>
        private bool stopSuccess;
        private IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        #endregion Private Fields

        #region PostInject Function

        [Inject]
        public void PostInject(IVehicleService _vehicleService)
        {
            this.vehicleService = _vehicleService;
            // The callback can run after this call returns, so vehiclePerception may stay null for
            // several frames.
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
            // With -1 the absolute value is 1, outside the default tolerance, so an unset speed
            // does not count as a stop.
            speed = -1;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            stopSuccess = false;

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

        private void CheckStop()
        {
            // With no perception yet, or no stop ahead, there is nothing to judge and the FSM is
            // told to continue.
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasStop)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
                return;
            }

            if (Mathf.Abs(speed.Value) <= tolerance)
                stopSuccess = true;

            // While Doing, the verdict depends on whether a stop was recorded earlier. Finished
            // always continues, and any other status sends nothing this frame.
            if (vehiclePerception.CurrentStopStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Doing)
            {
                if (stopSuccess)
                    Fsm.Event(eventTarget, sendContinueEvent);
                else
                    Fsm.Event(eventTarget, sendInfractionEvent);
            }
            else if (vehiclePerception.CurrentStopStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Finished)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }

        #endregion Other Functions
    }
}
