/*
 * Judges behaviour at a traffic light from the main vehicle's perception data and sends a continue
 * or infraction event. Each check first lets a green or yellow light through. CheckStop then
 * records a near-zero speed while the light's status is Seen and gives its verdict once the status
 * becomes Doing. Perception is set asynchronously after injection; while it is missing, or no
 * light is present, the continue event is sent. With everyFrame off, the action finishes after the
 * single check in OnEnter.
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
    /// Gets feedback to do stop at a traffic light
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback to do stop at a traffic light")]
    public class DoStopAtTrafficLight : FsmStateAction
    {
        #region Public Fields

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when exists infraction.")]
        public FsmEvent sendInfractionEvent;

        [RequiredField]
        [Tooltip("The event to send when there is a correct stop at a traffic light.")]
        public FsmEvent sendContinueEvent;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [RequiredField]
        [Tooltip("Current vehicle speed.")]
        public FsmFloat speed;

        [Tooltip("Tolerance for the Equal to 0 (speed in m/s).")]
        public float tolerance = 0.27f;

        /// <summary>
        /// When set, a failed stop is reported only if perception also reports a railway; without
        /// one, nothing is sent.
        /// </summary>
        [Tooltip("Check for railway.")]
        public bool checkRailway = false;

        #endregion Public Fields

        #region Private Fields

        /// <summary>
        /// Latched during the Seen status and cleared only in OnEnter; the Doing branch reads it
        /// but never sets it.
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
            sendContinueEvent = null;
            everyFrame = false;
            // Setting -1 keeps an unbound speed outside the default 0.27 tolerance, so it cannot
            // count as a stop.
            speed = -1;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            stopSuccess = false;

            // Runs before CheckStop, so on a green or yellow light the continue event is sent, and
            // CheckStop may still send its own event in the same call.
            CheckGreenTrafficLight();
            CheckStop();

            if (!everyFrame)
                Finish();
        }

        private void CheckGreenTrafficLight()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception) && vehiclePerception.HasTrafficLight)
            {
                if (vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Green ||
                    vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Yellow)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                }
            }
        }

        public override void OnUpdate()
        {
            CheckGreenTrafficLight();
            CheckStop();
        }

        #endregion PlayMaker Functions

        #region Other Functions

        private void CheckStop()
        {
            if (ObjectUtil.IsNull(vehiclePerception) || !vehiclePerception.HasTrafficLight)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
                return;
            }

            // A stop counts only while approaching: for example, a speed of 0.1 during Seen sets
            // stopSuccess, but the same speed once Doing has begun does not.
            if (vehiclePerception.CurrentTrafficLightStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Seen)
            {
                if (Mathf.Abs(speed.Value) <= tolerance)
                    stopSuccess = true;

                return;
            }

            // Statuses other than Seen and Doing, such as Finished, send nothing from here.
            if (vehiclePerception.CurrentTrafficLightStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Doing)
            {
                // Continuing needs both a non-red light and an earlier stop. Example: the car
                // stopped during Seen, but the light is red when Doing begins and checkRailway is
                // false, so the infraction event is sent.
                if (vehiclePerception.TrafficLightColor != TSTrafficLight.LightType.Red && stopSuccess)
                {
                    Fsm.Event(eventTarget, sendContinueEvent);
                }
                else if (checkRailway)
                {
                    if (vehiclePerception.HasRailway)
                        Fsm.Event(eventTarget, sendInfractionEvent);
                }
                else
                {
                    Fsm.Event(eventTarget, sendInfractionEvent);
                }
            }
        }

        #endregion Other Functions
    }
}
