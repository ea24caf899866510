/*
 * Flags starting the engine while a gear is engaged. It works entirely from the ignition
 * controller's OnStatusChanged event rather than from Update. Each change to Ignite or On with a
 * non-zero gear sets the infringing flag and fires the infraction, and any other status clears the
 * flag. Init subscribes and Dispose unsubscribes.
 */
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class EngineStartWithActivatedTransmissionInfraction : InfractionMonobehaviour
    {
        private IGearbox _gearbox;
        private IIgnitionController _ignition;
        private IVehicleService _vehicleService;
        private bool _isInfringing;

        [Inject]
        void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            // Init turns the component back on after resolving the gearbox and ignition.
            enabled = false;
        }
        public override void Init()
        {
            IVehicle vehicle = _vehicleService.MainVehicle.Dynamics;
            _gearbox = vehicle.GetInteriorComponent<IGearbox>();
            _ignition = vehicle.GetInteriorComponent<IIgnitionController>();

            _ignition.OnStatusChanged += HandleOnKeyStatusChange;
            enabled = true;
            _initialized = true;
        }

        private void HandleOnKeyStatusChange(IgnitionState newstatus)
        {
            // Both Ignite and On are checked, so if the key passes through Ignite and then On with
            // a gear engaged, the event fires for each.
            if (newstatus == IgnitionState.Ignite || newstatus == IgnitionState.On)
            {
                // Gear 0 is treated as neutral, and any other value, including negative ones,
                // counts as engaged.
                if (_gearbox.Gear() != 0)
                {
                    _isInfringing = true;
                    FireInfractionEvent();
                }
            }
            else
            {
                // Only a status other than Ignite or On clears the flag, so shifting to neutral
                // while running leaves it set.
                _isInfringing = false;
            }
        }

        public override bool IsInfringing()
        {
            return _isInfringing;
        }
        public override void Dispose()
        {
            if (_initialized)
            {
                // The subscription exists only once Init has run.
                _ignition.OnStatusChanged -= HandleOnKeyStatusChange;
            }
            base.Dispose();
        }
    }
}
