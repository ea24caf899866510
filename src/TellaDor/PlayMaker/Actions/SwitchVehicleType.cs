/*
 * Branches the FSM by sending one of three events chosen by the user vehicle type in the vehicle
 * service's HUD configuration. If the service is ready on entry, the event is sent at once;
 * otherwise it is sent from the vehicle-ready subscription. eventTarget decides which FSM receives
 * it.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Fork according to the type of User Vehicle")]
    public class SwitchVehicleType : FsmStateAction
    {
        IVehicleService _vehicleService;

        UserVehicleType _vehicleType;

        [Tooltip("Where to send the event.")]
        public FsmEventTarget eventTarget;

        [Tooltip("The event to send when it is a light vehicle.")]
        public FsmEvent sendEventLightVehicle;

        [Tooltip("The event to send when it is a medium vehicle.")]
        public FsmEvent sendEventMediumVehicle;

        [Tooltip("The event to send when it is a heavy vehicle.")]
        public FsmEvent sendEventHeavyVehicle;
        
        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            if (_vehicleService.IsServiceReady)
            {
                GetUserVehicleType();
                return;
            }

            // The action never calls Finish, so leaving the state depends on the event sent later
            // or on other transitions.
            _vehicleService.SubscribeVehicleReady(GetUserVehicleType);
        }

        void GetUserVehicleType()
        {
            _vehicleType = _vehicleService.StaticInfo.HudConfigurationParameters.UserVehicleType;
			
            // E.g. Medium sends sendEventMediumVehicle. Any value other than Light, Medium and
            // Heavy falls to the default and sends the light event.
            switch (_vehicleType)
            {
                case UserVehicleType.Light:
                    Fsm.Event(eventTarget, sendEventLightVehicle);
                    break;
                case UserVehicleType.Medium:
                    Fsm.Event(eventTarget, sendEventMediumVehicle);
                    break;
                case UserVehicleType.Heavy:
                    Fsm.Event(eventTarget, sendEventHeavyVehicle);
                    break;
                default:
                    Fsm.Event(eventTarget, sendEventLightVehicle);
                    break;
            }
        }
    }
}
