/*
 * Sends sendEvent whenever the direction reported by perception disagrees with
 * isCorrectVehicleDirection, checking once on entry and then on every update. Perception is
 * fetched on vehicle readiness. The check is skipped until then, and also while the traffic
 * service's GetOppDirLane returns false. There is no latch, so the event repeats on each frame the
 * mismatch lasts.
 */
using HutongGames.PlayMaker;
using Perception;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    /// <summary>
    /// Gets feedback about the direction of the vehicle on the road
    /// <summary>
    [ActionCategory("Traffic Infractions")]
    [Tooltip("Gets feedback about the direction of the vehicle on the road")]
    public class CheckVehicleDirection  : FsmStateAction
    {
        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;
        [RequiredField]
        [Tooltip("The event to send when the direction of the vehicle changes.")]
        public FsmEvent sendEvent;
        /// <summary>
        /// Expected state: with true, driving in the opposite direction triggers the event; with
        /// false, driving in the normal direction does.
        /// </summary>
        [Tooltip("Is correct the direction of the vehicle now?")]
        public FsmBool isCorrectVehicleDirection;
        
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;
        private ITrafficService trafficService;
        
        [Inject]
        public void PostInject(IVehicleService _vehicleService, ITrafficService _trafficService)
        {
            vehicleService = _vehicleService;
            trafficService = _trafficService;
            vehicleService.SubscribeVehicleReady(onServiceReady);
        }
        
        private void onServiceReady()
        {
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            CheckDirection();
        }

        public override void OnUpdate()
        {
            CheckDirection();
        }

        private void CheckDirection()
        {
            if (ObjectUtil.IsNull(vehiclePerception) || !trafficService.GetOppDirLane())
            {
                return;
            }
            
            if (isCorrectVehicleDirection.Value && vehiclePerception.IsDrivingInOppositeDirection ||
                !isCorrectVehicleDirection.Value && !vehiclePerception.IsDrivingInOppositeDirection)
            {
                Fsm.Event(eventTarget, sendEvent);
            }
        }
    }
}
