/*
 * Stores the main vehicle's speed in metres per second, read from its rigidbody, in a float, once
 * or every frame. The vehicle dynamics reference comes from the ready callback registered at
 * injection.
 */
using VehicleDynamics;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Gets the Speed in meter per seconds of the User Vehicle and store it in a Float Variable")]

    public class GetSpeedInMeterPerSeconds : FsmStateAction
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
            // The metres-per-second value goes into the field named speedInKmPerHour. Before the
            // vehicle is ready that field is written as 0.
            speedInKmPerHour.Value = query != null ? query.VehicleRigidbody.SpeedInMeterPerSecond() : 0f;
        }

    }
}
