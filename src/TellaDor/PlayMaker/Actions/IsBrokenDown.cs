/*
 * Reports, as a bool, whether any breakdown on the main vehicle is active, once or every frame.
 * The breakdown controller is taken from the main vehicle itself rather than from its interior
 * components, and it is set by the ready callback.
 */
using System.Linq;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Get if the vehicle is under a breakdown")]
    public class IsBrokenDown : FsmStateAction
    {
        public FsmBool BrokenDown;
        private IBreakdownController BreakdownController;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(()=>
            {
                BreakdownController = vehicleService.MainVehicle.BreakdownController;
            });
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetBreakDown();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetBreakDown();
        }

        private void DoGetBreakDown()
        {
            // Any returns true on the first active breakdown; an empty list or a missing
            // controller both give false.
            BrokenDown.Value = BreakdownController != null ? BreakdownController.GetBrokendowns().Any(bd => bd.IsBrokenDown) : false;
        }
    }
}
