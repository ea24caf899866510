/*
 * Flags a shift into or out of FourL at more than 10 km/h. TransferPosition runs on every Transfer
 * change from the data bus and compares the new state with the stored one. It fires the infraction
 * event directly if the shift was too fast, and it leaves a flag that the next Update passes to
 * the edge filter and then clears.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class TransferBoxInfraction : InfractionMonobehaviour
    {
        [Inject] protected IDataBusService databus;

        private VehicleDynamics.IVehicleService vehicleService;
        private FilteredSignalEdge flankedTraction;
        private UserVehiclePickup userVehicle;
        private VehicleDynamics.IVehicleRigidbody vehicleRigidbody;
        TransferState ts;
        TransferState tsCurrent;
        private bool infraction;

        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            enabled = false;
        }
  
        public override void Init()
        {
            userVehicle = vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>();
            vehicleRigidbody = vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            flankedTraction = new FilteredSignalEdge(0, 0);
            databus.SubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition );
            enabled = true;
            _initialized = true;
        }
        
        void Update()
        {
            flankedTraction.Update(infraction);
            infraction = false;
        }
        
        void TransferPosition(DataBusObject dataBusObject)
        {
            if (!_initialized) return;

            tsCurrent = (TransferState)dataBusObject.Value;
            // From FourH or TwoH, the only checked target is FourL. From FourL, the only checked
            // targets are FourH and TwoH. For example, TwoH to FourH at 50 km/h is not flagged
            // here, and shifts from any other state are ignored.
            if (ts == TransferState.FourH || ts == TransferState.TwoH)
            {
                if (tsCurrent == TransferState.FourL)
                {
                    // Speed is compared signed and must be strictly above 10, so exactly 10 km/h
                    // passes.
                    infraction = vehicleRigidbody.SpeedInKilometersPerHour() > 10;
                    if (infraction)
                    {
                        FireInfractionEvent();
                    }
                }
            }
            else if(ts == TransferState.FourL)
            {
                if (tsCurrent == TransferState.FourH || tsCurrent == TransferState.TwoH)
                {
                    infraction = vehicleRigidbody.SpeedInKilometersPerHour() > 10;
                    if (infraction)
                    {
                        FireInfractionEvent();
                    }
                }
            }
            // Stored after every call, whether or not it was checked, so the next change is
            // compared against this one.
            ts = tsCurrent;
        }
        
        public override bool IsInfringing() { return flankedTraction != null && flankedTraction.RawSignal; }

        public override void Dispose()
        {
            if (_initialized)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
            }

            base.Dispose();
        }
    }
}
