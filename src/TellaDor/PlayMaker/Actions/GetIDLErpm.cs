/*
 * Stores the main vehicle engine's idle RPM in an FSM float, once or every frame. The engine
 * component is captured when the vehicle becomes ready.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the RPM")]

    public class GetIDLErpm : FsmStateAction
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
            // Reads IdleRpm, not the live Rpm() used by GetRpm. With no engine yet the variable is
            // set to 0 rather than keeping its value, so listeners see 0 before the vehicle is
            // ready.
            AngularSpeedInRpm.Value = engine != null ? engine.IdleRpm : 0f;
        }

    }
}
