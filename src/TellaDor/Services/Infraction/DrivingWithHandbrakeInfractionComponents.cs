/*
 * Detects driving against the engaged handbrake. Each frame it samples the throttle, gear,
 * handbrake flag, handbrake torque and engine state from the main vehicle's interior components.
 * It combines them into one boolean and feeds that to a FilteredSignalEdge, whose OnHigh event
 * raises the infraction. The component is disabled at injection and runs Update only after Init
 * has resolved the components and subscribed to the filter. Dispose removes that subscription.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;
using Sirenix.OdinInspector;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithHandbrakeInfractionComponents : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private IGearbox gearbox;
        private IVehicleBrakes brakes;
        private IThrotle throttle;
        private IEngine engine;

        private FilteredSignalEdge flankedDrivingWithHandbrake;

        private bool isThrottle;
        private bool isGearEngaged;
        private bool isHandbrake;
        private bool isEngineWorking;
        private bool infraction;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            // Disabling here keeps Unity from calling Update before Init has looked up the
            // components that Update reads.
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            IVehicle vehicleDynamics = vehicleService.MainVehicle.Dynamics;
            gearbox = vehicleDynamics.GetInteriorComponent<IGearbox>();
            brakes = vehicleDynamics.GetInteriorComponent<IVehicleBrakes>();
            engine = vehicleDynamics.GetInteriorComponent<IEngine>();
            throttle = vehicleDynamics.GetInteriorComponent<IThrotle>();

            flankedDrivingWithHandbrake = new FilteredSignalEdge(0.1f, 0.1f);
            flankedDrivingWithHandbrake.OnHigh += OnDrivingWithHandbrakeDetected;
            
            enabled = true;
            _initialized = true;
        }
        private void OnDrivingWithHandbrakeDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized) return;
            // A throttle above 5% counts as pressed, so 0.03 does not count and 0.06 does.
            isThrottle = throttle.NormalizedThrotle > 0.05f;
            isGearEngaged = gearbox.Gear() != 0;
            isHandbrake = brakes.HandBrakeEngaged;
            isEngineWorking = engine.IsWorking();

            // Besides the engaged flag, the handbrake must apply at least 80% of its normalized
            // torque, so at 0.79 no infraction is signalled.
            bool isHandbrakeTorque = brakes.NormalizedHandBrakeTorque >= 0.80f;

            // All five conditions must hold at once, and releasing any one of them sends a low
            // signal to the filter.
            infraction =
                isEngineWorking &&
                isThrottle &&
                isGearEngaged &&
                isHandbrake &&
                isHandbrakeTorque;

            flankedDrivingWithHandbrake.Update(infraction);
        }

        public override bool IsInfringing()
        {
            // Reports the current condition held by the filter, and false before Init has created
            // it.
            return flankedDrivingWithHandbrake != null && flankedDrivingWithHandbrake.RawSignal;
        }

        public override void Dispose()
        {
            // The filter exists only after Init, so the unsubscribe is skipped otherwise.
            if (_initialized)
            {
                flankedDrivingWithHandbrake.OnHigh -= OnDrivingWithHandbrakeDetected;
            }
            base.Dispose();
        }

    }


}
