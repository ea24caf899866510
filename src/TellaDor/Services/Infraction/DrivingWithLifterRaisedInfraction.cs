/*
 * Flags moving with the forks raised. Each frame, a running engine, a lift value at or above
 * heightLimit and a speed beyond speedLimit in either direction together drive a
 * FilteredSignalEdge, whose OnHigh raises the infraction. Init resolves the engine and lifter from
 * the main vehicle, builds the filter and enables Update. Dispose unsubscribes from the filter.
 */
using UnityEngine;
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class DrivingWithLifterRaisedInfraction : InfractionMonobehaviour
    {
        private IVehicle vehicle;
        private IEngine engine;
        private ILifter fork;

        /// <summary>
        /// Assigned the same expression as vehicle in Init, and Update reads speed through it.
        /// </summary>
        private IVehicle vehicleQuery;
        [SerializeField]
        private float heightLimit = 0.3f;
        [SerializeField]
        private float speedLimit = 10f;

        private IVehicleService vehicleService;

        private FilteredSignalEdge flankedDrivingWithForkRaised;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            // Disabled until Init has resolved the components that Update dereferences.
            enabled = false;
            this.vehicleService = vehicleService;
        }
        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            engine = vehicle.GetInteriorComponent<IEngine>();
            fork = vehicle.GetInteriorComponent<ILifter>();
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

        void Update()
        {
            if (!_initialized) return;

            // The speed is outside the band from -speedLimit to speedLimit. With the defaults, 10
            // km/h exactly is not flagged but 10.5 is.
            bool speed =        vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour() > speedLimit ||
                                vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour() < -speedLimit;

            // Inclusive comparison, so a lift of exactly 0.3 already counts as raised.
            bool fork =         this.fork.LiftValue >= heightLimit;
            bool isWorking =    engine.IsWorking();

            bool infraction =   fork && speed && isWorking;
            flankedDrivingWithForkRaised.Update(infraction);
        }

        public override bool IsInfringing()
        {
            // False before Init, otherwise the current condition held by the filter.
            return flankedDrivingWithForkRaised != null && flankedDrivingWithForkRaised.RawSignal;
        }

        public override void Dispose()
        {
            // The filter and its subscription exist only after Init.
            if (_initialized)
            {
                flankedDrivingWithForkRaised.OnHigh -= OnDrivingWithForkRaisedDetected;
            }
            base.Dispose();
        }
    }
}
