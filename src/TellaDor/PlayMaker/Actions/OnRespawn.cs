/*
 * Sends Transition when the vehicle service raises OnCompletedSpawn while the state is active. The
 * handler is attached on entry and removed on exit, and eventasigned keeps each of these steps to
 * at most once.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle is respawned")]
    public class OnRespawn : FsmStateAction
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
            if (vehicleService.IsNotNull() && eventasigned == false)
            {
                vehicleService.OnCompletedSpawn += ActiveEvent;
                eventasigned = true;
            }
        }

        public override void OnExit()
        {
            if (vehicleService.IsNotNull() && eventasigned)
            {
                vehicleService.OnCompletedSpawn -= ActiveEvent;
                eventasigned = false;
            }
        }

        void ActiveEvent()
        {
            // Nothing is sent if Transition is unset or the FSM reference is null.
            if (Transition.IsNotNull() && Fsm.IsNotNull()) Fsm.Event(Transition);
        }
    }
}
