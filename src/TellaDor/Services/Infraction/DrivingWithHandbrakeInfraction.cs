/*
 * Flags accelerating with the handbrake on. Update requires the engine working, throttle above
 * 0.05, a drive gear and handbrake input, and feeds the result to a FilteredSignalEdge with
 * 0.1-second settings. The edge's OnHigh fires FireInfractionEvent. The component stays disabled
 * from injection until Init sets the gearbox, input and engine references.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithHandbrakeInfraction : InfractionMonobehaviour
    {
        
        private VehicleDynamics.IGearbox gearbox;
        private VehicleDynamics.IVehicleInput input;
        private VehicleDynamics.IEngine engine;
        private VehicleDynamics.IVehicleService vehicleService;
        private FilteredSignalEdge flankedDrivingWithHandbrake;
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            VehicleDynamics.IVehicle vehicle = vehicleService.MainVehicle.Dynamics;
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            engine = vehicle.GetInteriorComponent<IEngine>();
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
            if (!_initialized)
            {
                return;
            }
            bool accelerating = input.Throttle() > 0.05f;
            // The gearbox type decides which check applies: an automatic gearbox needs a mode
            // other than N, a manual one needs Gear() other than 0.
            var isInProgressMode = (gearbox.IsAutomatic())
                ? (gearbox.GetAutomaticMode() != GearboxAutomaticGear.N)
                : (gearbox.Gear() != 0);
            bool handbrake = input.IsHandbrake();
            // Non-short-circuit & evaluates all four operands every frame; on bools the result is
            // the same as &&. A throttle of exactly 0.05 keeps it false.
            bool drivingWithHandbrake = engine.IsWorking() & accelerating & isInProgressMode & handbrake;
            flankedDrivingWithHandbrake.Update(drivingWithHandbrake);
        }

        public override bool IsInfringing()
        {
            return flankedDrivingWithHandbrake != null && flankedDrivingWithHandbrake.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
            {
                flankedDrivingWithHandbrake.OnHigh -= OnDrivingWithHandbrakeDetected;
            }
            base.Dispose();
        }
    }
}
