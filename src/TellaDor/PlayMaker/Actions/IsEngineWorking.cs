/*
 * Reports as a bool whether the main vehicle's engine is running, checked on entry and, with
 * everyFrame, on every update. The engine component is captured in the vehicle-ready callback
 * registered at injection, and the variable reads false until then.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the Engine is Working or Not")]
    public class IsEngineWorking : FsmStateAction
    {
        public FsmBool EngineWorking;
        private IEngine engine;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>
            {
                engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            });
        }
        public override void OnEnter()
        {
            base.OnEnter();
            DoGetWorking();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetWorking();
        }

        private void DoGetWorking()
        {
            // Short-circuits, so before the engine exists the result is false and IsWorking is
            // never called.
            EngineWorking.Value = engine != null && engine.IsWorking();
        }
    }
}
