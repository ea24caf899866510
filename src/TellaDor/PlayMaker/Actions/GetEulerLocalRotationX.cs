/*
 * Publishes the vehicle's pitch, raw and normalized, from its interior sensor to two FSM floats.
 * The sensor is fetched in OnVehicleReady, which is registered during injection. A read needs both
 * that sensor and a ready vehicle service; otherwise both variables keep their old values. Per the
 * tooltips, positive values mean downhill and negative values mean uphill.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("User Vehicle")]
    [Tooltip("Check the slope in degrees where the vehicle is positioned")]
    public class GetEulerLocalRotationX : FsmStateAction
    {
        private IVehicleService vehicleService;
        private ISensorController vehicleSensor;

        [Tooltip("Over 0 is Downhill. Under 0 is Uphill")]
        public FsmFloat eulerRotationX;
        [Tooltip("Over 0 is Downhill. Under 0 is Uphill")]
        public FsmFloat eulerRotationXNormalized;
        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Inject]
        public void PostInject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;

            // Registered as a method group, so vehicleSensor stays null until the vehicle is
            // ready.
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetEulerRotationX();

            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetEulerRotationX();
        }

        private void DoGetEulerRotationX()
        {
            // Both conditions must hold, so a ready service with no sensor yet, or a sensor with
            // the service not ready, writes nothing.
            if (vehicleService.IsServiceReady 
                && ObjectUtil.IsNotNull(vehicleSensor))
            {
                eulerRotationX.Value = vehicleSensor.RotationRaw.x;
                eulerRotationXNormalized.Value = vehicleSensor.RotationNormalized.x;
            }
        }
    }

}
