/*
 * Writes to an FSM bool whether the main vehicle is retarding, either through its brake pedal or
 * through the preselected auto speed mode. Both interior components are fetched when the vehicle
 * reports ready. Evaluation is skipped until the service is ready and the brakes component is set,
 * and a skipped evaluation leaves the bool unchanged.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if the retarder of the vehicle is active")]
    public class IsRetarderPedalActive : FsmStateAction
    {
        IVehicleService vehicleService;
        IRigidFrameHaulerBrakes rigidFrameHaulerBrakes;
        IAutoSpeedMode autoSpeedMode;
        public FsmBool retarderPedalActive;

        [Tooltip("Repeat every frame.")] public bool everyFrame;

        [Zenject.Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            rigidFrameHaulerBrakes = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IRigidFrameHaulerBrakes>();
            autoSpeedMode = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IAutoSpeedMode>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetRetarder();
            if (everyFrame == false)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRetarder();
        }

        void DoGetRetarder()
        {
            if (vehicleService.IsServiceReady && rigidFrameHaulerBrakes.IsNotNull())
            {
                // A pedal at 0.2 or more counts, e.g. 0.15 with a non-retarder mode writes false,
                // while 0.15 with mode Retarder writes true.
                retarderPedalActive.Value = rigidFrameHaulerBrakes.RetarderPedal >= 0.2f ||
                                            autoSpeedMode.ActiveAutoSpeedMode ==
                                            PreselectionAutoSpeedMode.Retarder;
            }
        }
    }
}
