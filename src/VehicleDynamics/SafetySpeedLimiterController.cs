/*
 * After Init has run, rewrites the main vehicle's throttle slot from the input axis each frame
 * while the dumper's DumpPosition is at least 0.05. It sends 0 when the safety speed limiter's
 * speed control is on, and the driver's scaled throttle otherwise.
 */
using TellaDor.Services;
using VehicleDynamics.ComponentBasedModel;
using Zenject;

namespace VehicleDynamics
{
    public class SafetySpeedLimiterController : BaseVehicleComponent
    {
        private bool _initialized;

        private VehiclePhysics.VehicleBase _vehicleBase;
        private IVehicle _vehicle;

        private IInputService _inputService;
        private IVehicleService _vehicleService;
        private IDumper _dumper;
        private ISafetySpeedLimiter _safetySpeedLimiter;

        [Inject]
        private void Inject(IInputService inputService, IVehicleService vehicleService)
        {
            _inputService = inputService;
            _vehicleService = vehicleService;
        }

        public override void Init()
        {
            // The cast throws InvalidCastException unless the main vehicle's Dynamics is a
            // Vehicle.
            _vehicleBase = ((Vehicle)_vehicleService.MainVehicle.Dynamics).VehicleBase;
            _vehicle = _vehicleService.MainVehicle.Dynamics;

            _dumper = _vehicle.GetInteriorComponent<IDumper>();
            _safetySpeedLimiter = _vehicle.GetInteriorComponent<ISafetySpeedLimiter>();

            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized)
                return;

            float throttle = _inputService.GetAxis(26);
            int throttleAbsolut = Utils.Float2ODBII(throttle, 10000);

            // Only frames with throttle above 0.1 and DumpPosition at 0.05 or more are handled;
            // otherwise nothing is written, and the slot keeps whatever another component last
            // set.
            if (throttle > 0.1f && _dumper.DumpPosition >= 0.05f)
            {
                int v = _safetySpeedLimiter.IsSpeedControlEnabled ? 0 : throttleAbsolut;
                _vehicleBase.data.Set(0, 1, v);
            }
        }
    }
}
