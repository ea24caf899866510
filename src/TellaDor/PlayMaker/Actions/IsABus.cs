/*
 * Stores whether the vehicle's static info identifies it as a bus, once or every frame. The action
 * has no vehicle-ready subscription and relies on the service's ready flag before touching
 * StaticInfo. When the service is not ready the old value is kept.
 */
using VehicleDynamics;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if truck-bus-minibus doors are open or not")]

    public class IsABus : FsmStateAction
    {
        private IVehicleService vehicleService;
        public FsmBool IsBus;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetIsABus();

            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetIsABus();
        }
        private void DoGetIsABus()
        {
            if (ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady)
            {
                // The same IsBus() check on StaticInfo also gates the result in IsFifthWheelOpen.
                IsBus.Value = vehicleService.StaticInfo.IsBus();
            }
        }
    }
}
