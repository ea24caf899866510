/*
 * Reports the main vehicle's retarder level as an integer FSM variable. The brakes component is
 * fetched in OnServiceReady, which is registered at injection. Reads happen on entry and, with
 * everyFrame, on every update.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets retarder level and store it in a Float Variable")]
    public class GetRetarderLevel : FsmStateAction
    {
        public FsmInt RetarderLevel;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        private IVehicleService _vehicleService;
        private IVehicleBrakes _vehicleBrakes;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // OnServiceReady is subscribed through SubscribeVehicleReady, so it runs when the
            // vehicle is ready.
            _vehicleService.SubscribeVehicleReady(OnServiceReady);
        }

        private void OnServiceReady()
        {
            _vehicleBrakes = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetRetarderLevel();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetRetarderLevel();
        }

        private void DoGetRetarderLevel()
        {
            // Nothing is stored until the vehicle is ready.
            if (_vehicleBrakes == null)
            {
                return;
            }
            // The integer returned by RetarderLevel() is stored without scaling.
            RetarderLevel.Value = _vehicleBrakes.RetarderLevel();
        }
    }
}
