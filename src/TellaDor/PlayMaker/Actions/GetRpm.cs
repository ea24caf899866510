/*
 * Stores the main vehicle engine's live RPM in a float, read on entry and, with everyFrame, on
 * every frame. The engine component is set by the vehicle-ready callback.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the RPM")]
    public class GetRpm : FsmStateAction
    {
        private IEngine engine;
        public FsmFloat AngularSpeedInRpm;
        
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() =>
            {
                engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            });
            
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetRPM();

            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetRPM();
        }
        private void DoGetRPM()
        {
            // Until the engine exists the variable is set to 0 rather than left alone, so
            // listeners see 0 before the vehicle is ready.
            AngularSpeedInRpm.Value = engine != null ? engine.Rpm() : 0f;
        }

    }
}
