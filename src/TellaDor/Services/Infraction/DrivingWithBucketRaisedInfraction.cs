/*
 * Flags driving with the dumper raised. Each frame, Update combines five conditions: safety speed
 * control enabled, DumpPosition at least 0.05, handbrake axis above 0.1, engine working, and
 * automatic gear not N. The result feeds a FilteredSignalEdge built with 1-second settings, whose
 * OnHigh fires the infraction. The component stays disabled from injection until Init has resolved
 * the interior components.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithBucketRaisedInfraction : InfractionMonobehaviour
    {

        private VehicleDynamics.IVehicle vehicle;
        private VehicleDynamics.IEngine engine;
        private IInputService inputService;
        private VehicleDynamics.IDumper dumper;
        private VehicleDynamics.IGearbox gearbox;
        private VehicleDynamics.ISafetySpeedLimiter safetySpeedLimiter;
        private VehicleDynamics.IVehicleService vehicleService;
        private FilteredSignalEdge flankedDrivingWithBucketRaised;
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService, IInputService inputService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
            this.inputService = inputService;
        }

        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<IEngine>();
            dumper = vehicle.GetInteriorComponent<IDumper>();
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            safetySpeedLimiter = vehicle.GetInteriorComponent<VehicleDynamics.ISafetySpeedLimiter>();
            enabled = true;
            // Update's _initialized guard keeps it from using the edge before this assignment.
            flankedDrivingWithBucketRaised = new FilteredSignalEdge(1f, 1f);
            flankedDrivingWithBucketRaised.OnHigh += OnDrivingWithBucketRaisedDetected;
            _initialized = true;
        }

        private void OnDrivingWithBucketRaisedDetected()
        {

            FireInfractionEvent();

        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // Reads input axis 26 directly; values of 0.1 or below count as released.
            bool handbrakeInUse = inputService.GetAxis(26) > 0.1f;
            bool automaticModeInUse = gearbox.GetAutomaticMode() != GearboxAutomaticGear.N;
            bool dumperRaised = dumper.DumpPosition >= 0.05f;
            bool engineIsWorking = engine.IsWorking();
            // All five conditions must hold in the same frame; for example, a DumpPosition of 0.04
            // keeps the signal false no matter what else is true.
            bool drivingWithBucketRaised = safetySpeedLimiter.IsSpeedControlEnabled && dumperRaised && handbrakeInUse && engineIsWorking && automaticModeInUse;
            flankedDrivingWithBucketRaised.Update(drivingWithBucketRaised);
        }

        public override bool IsInfringing()
        {
            return flankedDrivingWithBucketRaised != null && flankedDrivingWithBucketRaised.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
            {
                // Unsubscribes only if Init created the edge.
                flankedDrivingWithBucketRaised.OnHigh -= OnDrivingWithBucketRaisedDetected;
            }
            base.Dispose();
        }
    }
}
