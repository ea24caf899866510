/*
 * Reports cone collisions announced by the main vehicle's perception controller. Once Init has
 * run, each OnConeCollision event calls FireInfractionEvent directly. Init also creates a
 * FilteredSignalEdge with 0.1 s settings, wires its OnHigh to the same handler, and IsInfringing
 * reads that edge's raw signal. Dispose unsubscribes both the edge handler and the perception
 * event.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class ConeCollisionInfraction : InfractionMonobehaviour
    {
        private VehicleDynamics.IVehicleService vehicleService;
        private Perception.IVehiclePerceptionController _vehiclePerception;
        private FilteredSignalEdge flankedConeCollision;
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
        }


        public override void Init()
        {
            _vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            _vehiclePerception.OnConeCollision += OnCollision;
            flankedConeCollision = new FilteredSignalEdge(0.1f, 0.1f);
            flankedConeCollision.OnHigh += OnConeCollisionDetected;
            _initialized = true;
        }


        private void OnConeCollisionDetected()
        {

            FireInfractionEvent();

        }
        private void OnCollision()
        {
            // Events that arrive before Init finishes are dropped.
            if (!_initialized)
            {
                return;
            }
            OnConeCollisionDetected();
        }

        public override bool IsInfringing()
        {
            return flankedConeCollision != null && flankedConeCollision.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
            {
                flankedConeCollision.OnHigh -= OnConeCollisionDetected;
            }
            // Checked on its own because the perception reference is set only if Init ran.
            if (ObjectUtil.IsNotNull(_vehiclePerception))
            {
                _vehiclePerception.OnConeCollision -= OnCollision;
            }
            base.Dispose();
        }
    }
}
