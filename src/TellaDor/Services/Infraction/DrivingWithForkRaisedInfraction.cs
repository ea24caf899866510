/*
 * Flags driving with the fork raised. Each frame, if the engine works, fork Lift is at least 0.045
 * and the speed reading passes the movement test, a FilteredSignalEdge with 1-second settings is
 * fed true, and its OnHigh fires the infraction. The component stays disabled from injection until
 * Init.
 */
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithForkRaisedInfraction : InfractionMonobehaviour
    {
        private VehicleDynamics.IVehicle vehicle;
        private VehicleDynamics.IEngine engine;
        private VehicleDynamics.IFork fork;
        private VehicleDynamics.IVehicle vehicleQuery;
        private VehicleDynamics.IVehicleService vehicleService;
        private FilteredSignalEdge flankedDrivingWithForkRaised;
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<IEngine>();
            fork = vehicle.GetInteriorComponent<IFork>();
            // Holds the same MainVehicle.Dynamics reference as vehicle.
            vehicleQuery = vehicleService.MainVehicle.Dynamics;
            enabled = true;
            flankedDrivingWithForkRaised = new FilteredSignalEdge(1f, 1f);
            flankedDrivingWithForkRaised.OnHigh += OnDrivingWithForkRaisedDetected;
            _initialized = true;
        }

        private void OnDrivingWithForkRaisedDetected()
        {
            FireInfractionEvent();
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // Any positive speed counts, but a negative reading counts only below -2; for example,
            // 0.3 km/h counts, -1.5 does not and -2.5 does.
            bool vehicleIsMoving = vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour() > 0 ||
                                   vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour() < -2;
            // Example: a Lift of 0.045 counts as raised, 0.044 does not.
            bool forkIsUp = fork.Lift >= 0.045f;
            bool engineIsWorking = engine.IsWorking();
            bool drivingWithForkRaised = forkIsUp && vehicleIsMoving && engineIsWorking;

            flankedDrivingWithForkRaised.Update(drivingWithForkRaised);


        }
        public override bool IsInfringing()
        {
            return flankedDrivingWithForkRaised != null && flankedDrivingWithForkRaised.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                flankedDrivingWithForkRaised.OnHigh -= OnDrivingWithForkRaisedDetected;
            }
            base.Dispose();
        }
    }
}
