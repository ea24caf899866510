/*
 * Stores whether the main vehicle's gearbox is in automatic mode in a bool. The gearbox is fetched
 * in OnServiceReady when the vehicle becomes ready. OnEnter reuses OnUpdate, so both paths share
 * the service-ready check before GetGearBoxInfo reads.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets if gearbox is in auto mode and stores it in a bool Variable")]
    public class IsAutomaticGearboxAction : FsmStateAction
    {
        public FsmBool IsAutomaticGearbox;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;


        private IGearbox _gearboxController;
        private IVehicleService _vehicleService;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _gearboxController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        }

        public override void OnEnter()
        {
            // Calling OnUpdate keeps the readiness check in one place. If the service is not ready
            // and everyFrame is off, the action finishes without writing anything.
            OnUpdate();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (!_vehicleService.IsServiceReady)
            {
                return;
            }
            GetGearBoxInfo();
        }

        private void GetGearBoxInfo()
        {
            IsAutomaticGearbox.Value = _gearboxController.IsAutomatic();            
        }
    }
}
