/*
 * Writes to an FSM bool whether the main vehicle's gearbox is in neutral. The gearbox is fetched
 * inside a vehicle-ready callback registered at injection, so the action writes nothing until that
 * callback has run. The value is written on entry and, when everyFrame is set, again on every
 * update; otherwise the action finishes after the first evaluation.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
  
    [ActionCategory("User Vehicle")]
    [Tooltip("Return true if the current enganged gear is neutral")]
    public class IsNeutralGearActive : FsmStateAction
    {
        IGearbox gearboxController;
        public FsmBool NeutralGear;

        [Tooltip("Repeat every frame.")] public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            vehicleService.SubscribeVehicleReady(() =>
            {
                gearboxController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
            });
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetNeutralGear();

            if (everyFrame == false)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetNeutralGear();
        }

        void DoGetNeutralGear()
        {
            // Nothing is written until the vehicle is ready and the gearbox has been assigned.
            if (gearboxController == null)
            {
                return;
            }
            // Gear zero counts as neutral; any other value, including a negative one, writes
            // false.
            NeutralGear.Value = gearboxController.Gear() == 0;
        }
    }
}
