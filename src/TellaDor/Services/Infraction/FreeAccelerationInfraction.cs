/*
 * Flags revving the running engine in neutral. Each frame, throttle input, neutral gear, gear
 * shifting and engine state are combined and fed to a FilteredSignalEdge, whose OnHigh raises the
 * infraction. Init resolves the components from the main vehicle and enables Update, and Dispose
 * unsubscribes.
 */
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class FreeAccelerationInfraction : InfractionMonobehaviour
    {
        private IGearbox gearbox;
        private IVehicleInput input;
        private IEngine engine;
        private IVehicleService vehicleService;

        private FilteredSignalEdge flankedFreeAcceleration;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Disabled until Init has resolved the components that Update dereferences.
            enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicleDynamics = vehicleService.MainVehicle.Dynamics;
            gearbox = vehicleDynamics.GetInteriorComponent<IGearbox>();
            input = vehicleDynamics.GetInteriorComponent<IVehicleInput>();
            engine = vehicleDynamics.GetInteriorComponent<IEngine>();

            flankedFreeAcceleration = new FilteredSignalEdge(0.1f, 0.1f);
            flankedFreeAcceleration.OnHigh += OnFreeAccelerationDetected;

            enabled = true;
            _initialized = true;
        }
        private void OnFreeAccelerationDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            // Reads the driver's throttle input, and anything above 5% counts.
            bool isThrottle = input.Throttle() > 0.05f;
            // Gear 0 is treated as neutral.
            bool isInNeutral = gearbox.Gear() == 0;
            bool isShifting = gearbox.IsShifting();
            bool isEngineWorking = engine.IsWorking();

            // While shifting, the signal is low, so passing through neutral during a gear change
            // is not flagged here. Throttle during a shift is what GearShiftAccelerationInfraction
            // checks.
            bool infraction = (isEngineWorking && isThrottle && isInNeutral) && !isShifting;
            flankedFreeAcceleration.Update(infraction);
        }

        public override bool IsInfringing()
        {
            // False before Init, otherwise the current condition held by the filter.
            return flankedFreeAcceleration != null && flankedFreeAcceleration.RawSignal;
        }

        public override void Dispose()
        {
            if(_initialized)
            {
                // The filter and its subscription exist only after Init.
                flankedFreeAcceleration.OnHigh -= OnFreeAccelerationDetected;
            }
            base.Dispose();
        }

    }
}
