/*
 * Flags unloading excavator cargo while not at a safe height, as reported by the vehicle's
 * DeformableTerrainsCargoManager. Init looks up that manager on the main vehicle. When present,
 * Init builds a FilteredSignalEdge and enables Update, which each frame feeds it whether unloading
 * is under way away from a safe height. The filter's OnHigh raises the infraction. A vehicle
 * without the manager stays uninitialized, so Update returns at once, IsInfringing reports false
 * and Dispose skips the unsubscribe.
 */
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class ExcavatorUnloadingFromTooHigh : InfractionMonobehaviour
    {
        private FilteredSignalEdge flankedExcavatorUnloadingFromTooHigh;

        private IVehicleService vehicleService;
        private DeformableTerrainsCargoManager DMCargoManager;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            // Found through GetComponentInVehicle rather than among the dynamics interior
            // components the other checks use.
            DMCargoManager = vehicleService.MainVehicle.GetComponentInVehicle<DeformableTerrainsCargoManager>();

            if (DMCargoManager == null)
            {
                // Leaving the filter null and _initialized false makes every later member skip its
                // work.
                return;
            }

            flankedExcavatorUnloadingFromTooHigh = new FilteredSignalEdge(0, 5);
            flankedExcavatorUnloadingFromTooHigh.OnHigh += OnExcavatorUnloadingFromTooHighDetected;

            // Activate component state monitoring
            enabled = true;
            _initialized = true;
        }

        private bool IsExcavatorUnloadingFromTooHigh()
        {
            // IsUnloadingAtSafeHeight is consulted only while unloading, because && skips it
            // otherwise.
            return DMCargoManager.IsUnloading && !DMCargoManager.IsUnloadingAtSafeHeight();
        }

        private void OnExcavatorUnloadingFromTooHighDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
            {
                return;
            }

            bool fromTooHigh = IsExcavatorUnloadingFromTooHigh();
            flankedExcavatorUnloadingFromTooHigh.Update(fromTooHigh);
        }

        public override bool IsInfringing()
        {
            // False when no cargo manager was found, otherwise the current condition held by the
            // filter.
            return flankedExcavatorUnloadingFromTooHigh != null && flankedExcavatorUnloadingFromTooHigh.RawSignal;
        }

        public override void Dispose()
        {
            // The filter is null when Init returned early, so both conditions guard the
            // unsubscribe.
            if (_initialized && flankedExcavatorUnloadingFromTooHigh != null)
            {
                flankedExcavatorUnloadingFromTooHigh.OnHigh -= OnExcavatorUnloadingFromTooHighDetected;
            }

            base.Dispose();
        }

    }
}
