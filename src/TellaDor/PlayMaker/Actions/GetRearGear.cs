/*
 * Sets a bool that is true while the main vehicle's gearbox is in a negative gear, read once on
 * entry or every frame with everyFrame. The gearbox is taken from the vehicle's interior
 * components in the vehicle-ready callback.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;
using VehicleDynamics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Return true if the current enganged gear is rear")]

    public class GetRearGear : FsmStateAction
    {
        private IGearbox gearboxController;

        public FsmBool IsRearGear;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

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
            DoGetRearGear();

            // Without everyFrame the value is a snapshot from the moment the state was entered.
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetRearGear();
        }

        private void DoGetRearGear()
        {
            // Reverse is any negative gear index. Nothing is read until the vehicle is ready.
            if (gearboxController == null)
            {
                return;
            }
            // Gear 0 is not reverse: a gear of -1 stores true, while 0 or 3 store false.
            IsRearGear.Value = gearboxController.Gear() < 0;
        }
    }
}
