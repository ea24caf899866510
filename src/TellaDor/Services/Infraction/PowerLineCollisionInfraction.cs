/*
 * Flags the perception controller reporting power line entities. Init takes the perception
 * controller from the main vehicle and creates the filter. Each frame, Update feeds
 * HasPowerLineEntities into the filter, and its OnHigh edge fires the infraction, so an event
 * comes from a rising edge of the filtered signal rather than from every frame.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class PowerLineCollisionInfraction : InfractionMonobehaviour
    {
        IVehicleService vehicleService;
        IVehiclePerceptionController _vehiclePerception;
        FilteredSignalEdge flankedPowerLineCollision;
        Vector2 vector = new Vector2(0, 180);

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            flankedPowerLineCollision = new FilteredSignalEdge(0.1f, 0.1f);
            flankedPowerLineCollision.OnHigh += OnPowerLineCollisionDetected;
            _initialized = true;
        }

        void OnPowerLineCollisionDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            // Inject leaves the component enabled, so this check keeps Update idle until Init has
            // created the filter.
            if(!_initialized)
                return;
            bool powerlineCollision = _vehiclePerception.HasPowerLineEntities;
            flankedPowerLineCollision.Update(powerlineCollision);
        }

        public override bool IsInfringing()
        {
            return flankedPowerLineCollision!=null && flankedPowerLineCollision.RawSignal;
        }

        public override void Dispose()
        {
            if(_initialized)
                flankedPowerLineCollision.OnHigh -= OnPowerLineCollisionDetected;
            base.Dispose();
        }
    }
}
