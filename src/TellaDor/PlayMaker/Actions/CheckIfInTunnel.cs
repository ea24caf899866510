/*
 * Writes into isInTunnel whether the main vehicle's perception controller reports it as roofed,
 * once on entering the state or every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using TellaDor.Vehicles;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check if the user vehicle is in a tunnel")]
    public class CheckIfInTunnel : FsmStateAction
    {
        [Inject]
        private VehicleDynamics.IVehicleService iVehicleService;

        public FsmBool isInTunnel;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void OnEnter()
        {
            base.OnEnter();
            CheckIfTunnel();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            CheckIfTunnel();
        }

        private void CheckIfTunnel()
        {
            // There are no null checks, so the injected service must already have a main vehicle
            // when the state is entered.
            isInTunnel.Value = iVehicleService.MainVehicle.PerceptionController.IsRoofed;
        }
    }
}
