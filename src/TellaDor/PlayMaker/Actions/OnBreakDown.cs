/*
 * Sends Transition to this FSM when the main vehicle's breakdown controller raises OnBrokendown
 * while the state is active. The handler is attached on entry and detached on exit. eventasigned
 * prevents a second attachment and keeps exit from detaching a handler that was never attached.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle suffers a BreakDown")]
    public class OnBreakDown : FsmStateAction
    {
        public FsmEvent Transition;
        bool eventasigned;
        IVehicleService vehicleService;

        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            // If the vehicle or its controller is missing at entry, nothing is attached for this
            // visit and no later retry is made.
            if (vehicleService.IsNotNull() &&
                vehicleService.MainVehicle.IsNotNull() &&
                vehicleService.MainVehicle.BreakdownController.IsNotNull() &&
                eventasigned == false)
            {
                vehicleService.MainVehicle.BreakdownController.OnBrokendown += ActiveEvent;
                eventasigned = true;
            }
        }

        public override void OnExit()
        {
            if (vehicleService.IsNotNull() &&
                vehicleService.MainVehicle.IsNotNull() &&
                vehicleService.MainVehicle.BreakdownController.IsNotNull() && eventasigned)
            {
                vehicleService.MainVehicle.BreakdownController.OnBrokendown -= ActiveEvent;
                eventasigned = false;
            }
        }

        void ActiveEvent(Breakdown breakDown)
        {
            if (Transition.IsNotNull()) Fsm.Event(Transition);
        }
    }
}
