/*
 * Sends an event when the main vehicle's perception reports a red traffic light. The perception
 * reference is set asynchronously, by the vehicle-ready callback registered in PostInject, and no
 * check sends anything until it exists. With everyFrame off, the action checks once in OnEnter and
 * finishes; with it on, OnUpdate repeats the check each frame.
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
    /// Gets feedback when exists a red or yellow traffic light
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a red or yellow traffic light")]
    public class HasRedTrafficLight : FsmStateAction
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
            // The callback can run after injection, so early checks see a null perception and send
            // nothing.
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
            sendEvent = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            CheckTrafficLight();

            // The check runs before Finish, so a red light already in Seen on entry still raises
            // the event when everyFrame is off.
            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            CheckTrafficLight();
        }

        #endregion PlayMaker Functions

        #region Other Functions

        /// <summary>
        /// Fires only for a red light whose intersection status is Seen, meaning the car is
        /// still approaching it.
        /// </summary>
        private void CheckTrafficLight()
        {
            // The conditions short-circuit in order, so the light properties are read only once
            // perception exists. A yellow light, or a red one whose status is Doing or Finished,
            // sends nothing.
            if (ObjectUtil.IsNotNull(vehiclePerception) &&
                vehiclePerception.HasTrafficLight &&
                vehiclePerception.TrafficLightColor == TSTrafficLight.LightType.Red &&
                vehiclePerception.CurrentTrafficLightStatus == Perception.Stimulus.PrioritySignalStimulus.IntersectionStatus.Seen)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }

        #endregion Other Functions
    }
}
