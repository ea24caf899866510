/*
 * Reports as a bool whether the main vehicle's fifth wheel is uncoupled. The dynamics and the
 * fifth wheel component are captured together when the vehicle becomes ready. Each read asks the
 * service whether trailers are present and asks the static info whether the vehicle is a bus. Only
 * a non-bus with trailers can report open; every other case stores false, including reads before
 * the vehicle is ready.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the fifth wheel is open")]
    public class IsFifthWheelOpen : FsmStateAction
    {
        public FsmBool FifthWheelOpen;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        private IVehicleService vehicleService;
        private IVehicle query;
        private IFifthWheel fifthWheel;
        private bool isbus;

        [Inject]
        public void PostInject(IVehicleService vehicleService )
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            query = vehicleService.MainVehicle.Dynamics;
            fifthWheel = query.GetInteriorComponent<IFifthWheel>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            GetFifthWheelOpen();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            GetFifthWheelOpen();
        }

        private void GetFifthWheelOpen()
        {
            if (ObjectUtil.IsNotNull(query))
            {
                // isbus is recomputed on every read rather than cached at ready time.
                isbus = vehicleService.StaticInfo.IsBus();
                if (vehicleService.HasTrailers && !isbus)
                {
                    // Open is the inverse of IsCoupled, so a coupled wheel gives false and an
                    // uncoupled one gives true.
                    FifthWheelOpen.Value = !fifthWheel.IsCoupled;
                }
                else
                {
                    FifthWheelOpen.Value = false;
                }
            }
            else
            {
                FifthWheelOpen.Value = false;
            }

        }
    }
}
