/*
 * Detects driving with the brake applied. Each frame it combines the input's braking flag, the
 * engine's working state and whether either track value is nonzero, and feeds the result into an
 * edge filter built with (1f, 1f). Init fetches all three interior components and then enables the
 * component, and Update reads them without null checks.
 */
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class TracksBrakeDrivingInfraction : InfractionMonobehaviour
    {
        private IVehicleInput _input;
        private ITracks _tracksController;
        private IEngine _engine;
        private VehicleDynamics.IVehicleService _vehicleService;
        private FilteredSignalEdge _flankedDrivingWithBrake;
        

        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            enabled = false;
            _vehicleService = vehicleService;
        }

        public override void Init()
        {
            var _vehicleDynamics = _vehicleService.MainVehicle.Dynamics;
            _input = _vehicleDynamics.GetInteriorComponent<IVehicleInput>();
            _tracksController = _vehicleDynamics.GetInteriorComponent<ITracks>();
            _engine = _vehicleDynamics.GetInteriorComponent<IEngine>();

            _flankedDrivingWithBrake = new FilteredSignalEdge(1f, 1f);
            _flankedDrivingWithBrake.OnHigh += OnDrivingWithBrakeDetected;
            
            enabled = true;
            _initialized = true;
        }
    

        private void OnDrivingWithBrakeDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            
            bool isBraking = _input.IsBraking();
            bool isWorking = _engine.IsWorking();
            // This is an exact comparison with 0f, so any nonzero value in either direction counts
            // as moving the tracks. For example, LeftTrack -0.2 with RightTrack 0 is tracking.
            bool isTracking = _tracksController.LeftTrack !=0f || _tracksController.RightTrack != 0f;
            // All three must be true: with the engine not working, braking while the tracks are
            // set is not flagged.
            bool hasBrakeDrivingInfraction = isWorking && isTracking && isBraking;
            
            _flankedDrivingWithBrake.Update(hasBrakeDrivingInfraction);
            
        }

        public override bool IsInfringing()
        {
            return _flankedDrivingWithBrake != null && _flankedDrivingWithBrake.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                _flankedDrivingWithBrake.OnHigh -= OnDrivingWithBrakeDetected;
            }

            base.Dispose();
        }
    }
}
