/*
 * Forwards the vehicle service's spawn start and spawn completion to two FSM events while the
 * state is active. Handlers are attached on every entry and removed on exit without a guard, so
 * each entry without a matching exit attaches them again.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Send an event if the vehicle is respawned. Full mechanism")]
    public class OnRespawnExtended : FsmStateAction
    {
        public FsmEvent OnStartSpawnEvent;
        public FsmEvent OnCompletedSpawnEvent;
        
        IVehicleService _vehicleService;

        [Inject]
        public void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            _vehicleService.OnStartSpawn += HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
        }

        public override void OnExit()
        {
            _vehicleService.OnStartSpawn -= HandleOnStartSpawn;
            _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
        }

        void HandleOnStartSpawn()
        {
            // An unset event is skipped, so either phase can be left unused.
            if (OnStartSpawnEvent != null)
                Fsm.Event(OnStartSpawnEvent);
        }

        void HandleOnCompletedSpawn()
        {
            if (OnCompletedSpawnEvent != null)
                Fsm.Event(OnCompletedSpawnEvent);
        }
    }
}
