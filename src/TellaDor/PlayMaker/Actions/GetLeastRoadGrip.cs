/*
 * Finds the lowest ground grip under the main vehicle's wheels and stores it in a float, never
 * above 1. The vehicle's dynamics are captured when the vehicle becomes ready, and until then
 * nothing is written.
 */
using VehicleDynamics;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using VehicleDynamics.Components;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the least of the road grips and store it in a Float Variable")]

    public class GetLeastRoadGrip : FsmStateAction
    {
        private IVehicle query;
        public FsmFloat LeastRoadGrip;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() =>
            {
                query = vehicleService.MainVehicle.Dynamics;
            });
        }

        public override void OnEnter()
        {
            DoGetGrip();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetGrip();
        }

        private void DoGetGrip()
        {
            // Starting at 1 means the result never exceeds 1, and a vehicle with no wheel states
            // reports 1.
            var grip = 1f;

            if (ObjectUtil.IsNull(query))
            {
                return;
            }
                
            foreach (IWheelState state in query.Wheels.WheelStates())
            {
                // A wheel that is not grounded, or that has no ground material, counts as grip 1
                // and so never lowers the result.
                var mostGrip = 1f;
                if (ObjectUtil.IsNotNull(state.groundMaterial) && state.grounded)
                {
                    mostGrip = state.groundMaterial.grip;
                }

                // Keeps the running minimum; for example, grips of 0.8 and 0.6 plus one airborne
                // wheel give 0.6.
                grip = mostGrip < grip ? mostGrip : grip;
            }
            LeastRoadGrip.Value = grip;

        }
    }
}
