/*
 * Stores the main vehicle's speed in kilometres per hour, taken from its rigidbody, in a float,
 * once or every frame. The vehicle dynamics reference is set by the ready callback registered in
 * PostInject.
 */
using VehicleDynamics;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the Speed in kilometers per hour of the User Vehicle and store it in a Float Variable")]

    public class GetSpeed : FsmStateAction
    {
        private IVehicle query;
        public FsmFloat speedInKmPerHour;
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
            base.OnEnter();
            DoGetSpeed();

            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoGetSpeed();
        }

        private void DoGetSpeed()
        {
            // Before the vehicle is ready the variable is written as 0, so a stopped vehicle and a
            // missing one look the same.
            speedInKmPerHour.Value = query != null ? query.VehicleRigidbody.SpeedInKilometersPerHour() : 0f;
        }

    }
}
