/*
 * Raises CrashEvent when the main vehicle's fall-off component reports a fall while this state is
 * active. Injection subscribes to vehicle readiness, and the readiness handler looks up that
 * component. OnEnter then hooks the component and finishes at once, and OnExit unhooks it.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR Logic")]
    public class CrashListenerAction : FsmStateAction
    {
        public FsmEvent CrashEvent;
        private IVehicleService vehicleService;
        private IFallOff fallOff;
        
        [Inject]
        private void Resolve(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            if (vehicleService.MainVehicle == null)
            {
                return;
            }

            // The field stays null if readiness fires with no main vehicle, and then OnEnter hooks
            // nothing.
            fallOff = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFallOff>();
        }
        
        private void OnFallOff()
        {
            if (CrashEvent != null)
            {
                Fsm.Event(CrashEvent);
            }
        }

        public override void OnEnter()
        {
            // If the vehicle was not ready before the state was entered, no crash is reported
            // during this visit.
            if (fallOff != null)
            {
                fallOff.OnFallOff += OnFallOff;
            }
            
            Finish();
        }

        public override void OnExit()
        {
            if (fallOff != null)
            {
                fallOff.OnFallOff -= OnFallOff;
            }
        }
        
    }
}
