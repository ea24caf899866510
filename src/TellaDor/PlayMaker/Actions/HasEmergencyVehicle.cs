/*
 * Sends an event when the perception controller reports an emergency vehicle behind the main
 * vehicle within a threshold distance. OnEnter resolves the threshold, replacing a non-positive
 * value with 200, and writes it into the distance variable; OnEnter and every OnUpdate then
 * compare against that variable. Perception comes asynchronously after injection, and until it
 * exists nothing is sent.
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
    /// Gets feedback when exists a emergency vehicle behind user vehicle at a distance
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback when exists a emergency vehicle behind user vehicle at a distance")]
    public class HasEmergencyVehicle : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send.")]
        public FsmEvent sendEvent;

        [RequiredField]
        [Tooltip("Distance from which the vehicle user must away from the lane")]
        public float thresholdDistance;

        /// <summary>
        /// Receives thresholdDistance on entry and is the value actually compared, so any value
        /// bound here by the FSM is overwritten each time the state is entered.
        /// </summary>
        public FsmFloat distance;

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


        public override void OnEnter()
        {
            base.OnEnter();

            // Zero or negative thresholds become 200: -5 becomes 200, while 150 is kept. The
            // replacement is written back to the field, so it also holds for later entries.
            if (ObjectUtil.IsNull(thresholdDistance) || thresholdDistance <= 0)
                thresholdDistance = 200;

            distance.Value = thresholdDistance;

            CheckLane();
        }

        public override void OnUpdate()
        {
            CheckLane();
        }

        private void CheckLane()
        {
            if (ObjectUtil.IsNotNull(vehiclePerception) &&
                vehiclePerception.HasEmergencyVehicleBehind &&
                vehiclePerception.EmergencyVehicleDistance <= distance.Value)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
    }
}
