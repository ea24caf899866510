/*
 * Flags a shift between TwoH and FourH at more than 80 km/h. The data bus calls TransferPosition
 * on every Transfer change. It compares the new state with the one remembered from the previous
 * call, fires the infraction event directly when the shift was too fast, and sets a flag. Update
 * feeds that flag into the edge filter and clears it, so IsInfringing reflects only that one-frame
 * pulse.
 */
using TellaDor.Vehicles;
using VehicleDynamics;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class Traction4x4Infraction : InfractionMonobehaviour
    {
        [Inject] protected IDataBusService databus;

        private VehicleDynamics.IVehicleService vehicleService;
        private FilteredSignalEdge flankedTraction;
        private UserVehiclePickup userVehicle;
        private VehicleDynamics.IVehicleRigidbody vehicleRigidbody;
        
        /// <summary>
        /// Previous transfer state. It holds the enum's default value until the first bus update.
        /// </summary>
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
            // Cleared after every frame, so one speeding shift reaches the filter for a single
            // Update.
            infraction = false;
        }
        
        void TransferPosition(DataBusObject dataBusObject)
        {
            if (!_initialized) return;

            tsCurrent = (TransferState)dataBusObject.Value;
            // Only TwoH to FourH and FourH to TwoH are checked. For example, a shift from FourH to
            // FourL only updates ts. The event fires here directly instead of through OnHigh.
            if (ts == TransferState.TwoH)
            {
                if (tsCurrent == TransferState.FourH)
                {
                    infraction = vehicleRigidbody.SpeedInKilometersPerHour() > 80;
                    if (infraction)
                    {
                        FireInfractionEvent();
                    }
                }
            }
            else if(ts == TransferState.FourH)
            {
                if (tsCurrent == TransferState.TwoH)
                {
                    infraction = vehicleRigidbody.SpeedInKilometersPerHour() > 80;
                    if (infraction)
                    {
                        FireInfractionEvent();
                    }
                }
            }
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
