/*
 * Flags pressing the throttle while the gearbox is shifting. Each frame, throttle input above 5%,
 * an active shift and a running engine are combined and fed to a FilteredSignalEdge, whose OnHigh
 * raises the infraction. Init resolves the components and builds the filter before enabling
 * Update, and Dispose removes the subscription.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class GearShiftAccelerationInfraction : InfractionMonobehaviour
    {
        private IGearbox gearbox;
        private IVehicleInput input;
        private IEngine engine;
        private IVehicleService vehicleService;

        private FilteredSignalEdge flankedGearShiftAcceleration;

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

            // Built with 0.05 and 0.1, where most checks in this folder pass 0.1 for both.
            flankedGearShiftAcceleration = new FilteredSignalEdge(0.05f, 0.1f);
            flankedGearShiftAcceleration.OnHigh += OnGearShiftAccelerationDetected;

            enabled = true;
            _initialized = true;
        }
        private void OnGearShiftAccelerationDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
                
            bool isThrottle = input.Throttle() > 0.05f;
            bool isShifting = gearbox.IsShifting();
            bool isEngineWorking = engine.IsWorking();
            
            // The gear itself is not examined, so throttle during any shift counts.
            bool infraction = isEngineWorking && isThrottle && isShifting;
            flankedGearShiftAcceleration.Update(infraction);
        }

        public override bool IsInfringing()
        {   
            // False before Init, otherwise the current condition held by the filter.
            return flankedGearShiftAcceleration!=null && flankedGearShiftAcceleration.RawSignal;
        }
        
        public override void Dispose()
        {
            if(_initialized)
            {
                // The filter and its subscription exist only after Init.
                flankedGearShiftAcceleration.OnHigh -= OnGearShiftAccelerationDetected;
            }
            base.Dispose();
        }

    }
}
