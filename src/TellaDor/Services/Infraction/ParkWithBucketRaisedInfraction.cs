/*
 * Flags parking with the dump body raised: handbrake on, vehicle at or below 1 m/s, and dump
 * position at least 0.05. Init resolves input, dumper and rigidbody from the main vehicle, creates
 * the filter and enables Update. Each frame, Update feeds the combined condition into the filter,
 * whose OnHigh edge fires the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class ParkWithBucketRaisedInfraction : InfractionMonobehaviour
    {       
        IVehicle vehicle;
        IVehicleInput input;
        IDumper dumper;
        IVehicleRigidbody vehicleRB;
        IVehicleService vehicleService;
        FilteredSignalEdge flankedParkWithBucketRaised;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
            input = vehicle.GetInteriorComponent<IVehicleInput>();
            dumper = vehicle.GetInteriorComponent<IDumper>();
            vehicleRB = vehicle.VehicleRigidbody;
            enabled = true;
            flankedParkWithBucketRaised = new FilteredSignalEdge(0.1f, 0.1f);
            flankedParkWithBucketRaised.OnHigh += OnParkWithBucketRaisedDetected;
            _initialized = true;
        }

        void OnParkWithBucketRaisedDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if(!_initialized)
                return;
            // Moving means strictly above 1 m/s, so exactly 1 m/s still counts as stopped.
            bool isMoving = vehicleRB.SpeedInMeterPerSecond() > 1f;
            bool handbreakWithStop = input.IsHandbrake() && !isMoving ;
            // The non-short-circuit & evaluates both operands but gives the same result as &&
            // here. A dump position of 0.04 never counts.
            bool parkWithBucketRaised = dumper.DumpPosition >= 0.05f & handbreakWithStop;
            flankedParkWithBucketRaised.Update(parkWithBucketRaised);            
        }

        public override bool IsInfringing()
        {
            return flankedParkWithBucketRaised!=null && flankedParkWithBucketRaised.RawSignal ;
        }

        public override void Dispose()
        {
            if(_initialized)
                flankedParkWithBucketRaised.OnHigh -= OnParkWithBucketRaisedDetected;
            base.Dispose();
        }
    }
}
