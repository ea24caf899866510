/*
 * Copies the engine's running state into an FSM bool on entry and, with everyFrame, on every
 * update. The engine is fetched in a vehicle-ready callback registered at injection. Before that
 * callback runs, or while the service is not ready, the bool keeps its previous value.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("is the motor working")]
    public class IsWorkingMotor : FsmStateAction
    {
        IVehicleService vehicleService;
        IEngine engine;
        public FsmBool IsWorking;
        [Tooltip("Repeat every frame.")] public bool everyFrame;
       
        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(() => { engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>(); });
        }

        public override void OnEnter()
        {
            Working();
            if (everyFrame == false)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Working();
        }

        void Working()
        {
            if (engine.IsNotNull() && vehicleService.IsServiceReady)
            {
                IsWorking.Value = engine.IsWorking();
            }
        }
    }
}
