/*
 * Flags stopping with the handbrake on while perception reports the vehicle on a railway. Init
 * resolves input, perception and rigidbody, creates the filter and sets _initialized. Inject does
 * not disable the component, so Update runs but returns early until Init. Each frame the three
 * conditions are combined and fed into the filter, whose OnHigh edge fires the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class ParkedInARailwayInfracction : InfractionMonobehaviour
    {
        IVehicleService _vehicleService;
        FilteredSignalEdge _flankedStoppedInARailway;
        IVehicleInput _input;
        private IVehiclePerceptionController _vehiclePerception;
        private IVehicleRigidbody _vehiclePhysics;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            _vehicleService = vehicleService;
        }

        public override void Init()
        {
            IVehicle query = _vehicleService.MainVehicle.Dynamics;
            _input = query.GetInteriorComponent<IVehicleInput>();
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePhysics = query.VehicleRigidbody;

            _flankedStoppedInARailway = new FilteredSignalEdge(0.1f, 0.1f);            
            _flankedStoppedInARailway.OnHigh += OnStoppedInARailwayDetected;
            _initialized = true;
        }

        void OnStoppedInARailwayDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;

            bool isParked = _input.IsHandbrake();
            bool inARailway = _vehiclePerception.InARailway;
            // Below 2 km/h counts as stopped; note this check uses km/h, while the bucket check
            // uses m/s.
            bool noSpeed = _vehiclePhysics.SpeedInKilometersPerHour() < 2;

            // All three conditions must hold together: handbrake on at 5 km/h does not count.
            _flankedStoppedInARailway.Update(isParked && inARailway && noSpeed);
        }

        public override bool IsInfringing()
        {
            return _flankedStoppedInARailway != null && _flankedStoppedInARailway.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
                _flankedStoppedInARailway.OnHigh -= OnStoppedInARailwayDetected;
            base.Dispose();
        }
    }
}
