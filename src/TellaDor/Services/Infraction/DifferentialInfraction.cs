/*
 * Flags driving above 50 km/h with the differential lock engaged. The lock state arrives through a
 * data-bus subscription made in Init. Update checks it each frame and fires FireInfractionEvent
 * once when entering the infringing state. A FilteredSignalEdge with zero times is fed the same
 * flag and backs IsInfringing.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using Zenject;
using Debug = UnityEngine.Debug;

namespace TellaDor.Services.Infraction
{
    public class DifferentialInfraction : InfractionMonobehaviour
    {
        [Inject]
        protected IDataBusService databus;
        private VehicleDynamics.IVehicleService vehicleService;
        private FilteredSignalEdge flankedTraction;
        private UserVehiclePickup userVehicle;
        private VehicleDynamics.IVehicleRigidbody vehicleRigidbody;
        private bool infraction;
        private bool rdlock;
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Kept disabled until Init, so Update never reads vehicleRigidbody before it is
            // assigned.
            enabled = false;
        }

        public override void Init()
        {
            userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<Vehicles.UserVehiclePickup>();
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            flankedTraction = new FilteredSignalEdge(0, 0);
            databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, DifferentialLock);
            enabled = true;
            _initialized = true;
        }

        private void Update()
        {
            if (rdlock && vehicleRigidbody.SpeedInKilometersPerHour() > 50)
            {
                // Fires only on the transition. Staying locked at 60 km/h fires once; dropping to
                // 50 or unlocking clears the flag, and going above 50 again fires anew.
                if (!infraction)
                {
                    FireInfractionEvent();
                }
                infraction = true;
            }
            else
            {
                infraction = false;
            }
            flankedTraction.Update(infraction);
        }

        private void DifferentialLock(DataBusObject dataBusObject)
        {
            if(!_initialized)
            {
                return;
            }
            // The bus value for this key is unboxed as a bool.
            rdlock = (bool)dataBusObject.Value;
        }


        public override bool IsInfringing()
        {
            return flankedTraction != null && flankedTraction.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, DifferentialLock);
            }
            base.Dispose();
        }
    }
}
