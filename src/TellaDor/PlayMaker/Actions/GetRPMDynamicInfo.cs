/*
 * Stores the engine's current RPM in a float, once on entry or every frame with everyFrame. The
 * engine is fetched when the vehicle becomes ready. OnEnter and DoGetRPMInfo both skip the write
 * while the engine is still null, so the variable keeps its earlier value.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets rpm data from vehicle's engine and store it in a Float Variable")]
    public class GetRPMDynamicInfo : FsmStateAction
    {
        private IVehicleService _vehicleService;
        private IEngine _query;

        public FsmFloat CurrentRPM;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(() =>
            {
                _query = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            });
        }


        public override void OnEnter()
        {
            if (_query != null)
            {
                DoGetRPMInfo();
            }

            // The action still finishes when no read happened, leaving CurrentRPM untouched.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRPMInfo();
        }

        private void DoGetRPMInfo()
        {
            if(_query != null)
                CurrentRPM.Value = _query.Rpm();
        }

    }
}
