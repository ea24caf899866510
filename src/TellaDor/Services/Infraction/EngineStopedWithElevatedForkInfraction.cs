/*
 * Flags switching the ignition off while the forks are still raised, checked only when the
 * ignition controller reports a status change. When the new status is Off and LiftValue exceeds
 * ForkHeightThreshold, the flag is set and the infraction fired. Any other status clears the flag.
 * Init subscribes to the controller and Dispose unsubscribes.
 */
using UnityEngine.Serialization;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class EngineStopedWithElevatedForkInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Compared with LiftValue using a strict greater-than, so a fork at exactly 0.1 is not
        /// flagged.
        /// </summary>
        public float ForkHeightThreshold = 0.1f;

        private ILifter _lifter;
        private IIgnitionController _ignition;
        private IVehicleService _vehicleService;
        private bool _isInfringing;

        [Inject]
        void Construct(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
            enabled = false;
        }

        public override void Init()
        {
            IVehicle vehicle = _vehicleService.MainVehicle.Dynamics;
            _lifter = vehicle.GetInteriorComponent<ILifter>();
            _ignition = vehicle.GetInteriorComponent<IIgnitionController>();
            _ignition.OnStatusChanged += HandleOnKeyStatusChange;
            enabled = true;
            _initialized = true;
        }

        private void HandleOnKeyStatusChange(IgnitionState newstatus)
        {
            if (newstatus == IgnitionState.Off)
            {
                // The fork is sampled only at the moment of switching off. Lowering it afterwards
                // does not clear the flag, and only the next non-Off status does.
                if (_lifter.LiftValue > ForkHeightThreshold)
                {
                    _isInfringing = true;
                    FireInfractionEvent();
                }
            }
            else
            {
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
