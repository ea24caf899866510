/*
 * Sends the continue event whenever no emergency vehicle is close behind the main vehicle; while
 * one is within distance it sends nothing. The check runs on entry and on every update, and Finish
 * is never called. The perception reference arrives asynchronously after injection.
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
    /// Checks the behavior of giving priority to emergency vehicle.
    /// </summary>

    #endregion Summary

    [ActionCategory("Traffic Infractions")]
    [Tooltip("Checks the behavior of giving priority to emergency vehicle.")]
    public class GivePriorityToEmergencyVehicle : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [RequiredField]
        [Tooltip("The event to send when there is a correct stop.")]
        public FsmEvent sendContinueEvent;

        [RequiredField]
        [Tooltip("Threshold distance to emergency vehicle")]
        public FsmFloat distance;

        private IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController vehiclePerception;

        [Inject]
        public void PostInject(IVehicleService _vehicleService)
        {
            this.vehicleService = _vehicleService;
            // The ready callback may run later, and until it does, CheckPriority treats the
            // missing perception as clear.
            this.vehicleService.SubscribeVehicleReady(onServiceReady);
        }

        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            CheckPriority();
        }

        public override void OnUpdate()
        {
            CheckPriority();
        }

        private void CheckPriority()
        {
            // Continue is sent when perception is missing, nothing is behind, or the vehicle is
            // farther than distance. At exactly distance, for example 50 against 50, nothing is
            // sent.
            if (ObjectUtil.IsNull(vehiclePerception) ||
                !vehiclePerception.HasEmergencyVehicleBehind ||
                vehiclePerception.EmergencyVehicleDistance > distance.Value)
            {
                Fsm.Event(eventTarget, sendContinueEvent);
            }
        }
    }
}
