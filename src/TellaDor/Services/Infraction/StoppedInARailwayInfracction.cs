/*
 * Fires an infraction when the perception controller reports the vehicle in a railway while its
 * absolute speed is below 2 km/h. Init grabs the perception controller and rigidbody, builds the
 * edge filter and marks the component initialized. Unlike most checks here, the component is never
 * disabled, so Update relies on the _initialized guard alone.
 */
using VehicleDynamics;
using Perception;
using Zenject;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public class StoppedInARailwayInfracction : InfractionMonobehaviour
    {
        private VehicleDynamics.IVehicleService _vehicleService;
        private FilteredSignalEdge _flankedStoppedInARailway;
        private IVehiclePerceptionController _vehiclePerception;
        private VehicleDynamics.IVehicleRigidbody _vehiclePhysics;

        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }

        public override void Init()
        {
            var _vehicleDynamics = _vehicleService.MainVehicle.Dynamics;
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePhysics = _vehicleDynamics.VehicleRigidbody;

            _flankedStoppedInARailway = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedStoppedInARailway.OnHigh += OnStoppedInARailwayDetected;
            _initialized = true;
        }

        private void OnStoppedInARailwayDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;

            bool inARailway = _vehiclePerception.InARailway;
            // Speed magnitude, so reversing is only stopped below the threshold too.
            bool isStopped = Mathf.Abs(_vehiclePhysics.SpeedInKilometersPerHour()) < 2f;
            // Both conditions must hold in the same frame. For example, 1.5 km/h on the tracks
            // counts as stopped and 2 km/h does not; stopping outside a railway never counts.
            _flankedStoppedInARailway.Update(inARailway && isStopped);
        }

        public override bool IsInfringing()
        {
            return _flankedStoppedInARailway != null && _flankedStoppedInARailway.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                _flankedStoppedInARailway.OnHigh -= OnStoppedInARailwayDetected;
            }

            base.Dispose();
        }
    }
}
