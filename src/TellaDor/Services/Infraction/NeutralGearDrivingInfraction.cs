/*
 * Flags coasting in neutral with the engine running above a set speed. Init resolves the gearbox
 * and engine from the main vehicle, creates the filter and enables Update. Each frame, Update
 * combines speed, gear and engine state and feeds the result into the filter, whose OnHigh edge
 * fires the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class NeutralGearDrivingInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Speed threshold in metres per second; the vehicle must go strictly faster than this for
        /// the check to count.
        /// </summary>
        public float SpeedInMetersPerSec;

        IGearbox gearbox;
        IVehicle  vehicle;
        IEngine vehicleEngine;
        IVehicleService vehicleService;
        FilteredSignalEdge flankedNeutralGearDriving;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            this.enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicle = vehicleService.MainVehicle.Dynamics;
			gearbox = vehicle.GetInteriorComponent<IGearbox>();
			vehicleEngine = vehicle.GetInteriorComponent<IEngine>();
            flankedNeutralGearDriving = new FilteredSignalEdge(1f,1f);            
            flankedNeutralGearDriving.OnHigh += OnNeutralGearDrivingDetected;
            enabled = true;
            _initialized = true;
        }

        void OnNeutralGearDrivingDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {   
            if(!_initialized)
                return;
            bool speedDriving = vehicle.VehicleRigidbody.SpeedInMeterPerSecond() > SpeedInMetersPerSec;
			// An automatic gearbox counts as in gear unless its mode is N; a manual one counts as
			// in gear unless the gear index is 0.
			bool isInGear = gearbox.IsAutomatic ()? (gearbox.GetAutomaticMode()!= GearboxAutomaticGear.N) : gearbox.Gear() != 0;
			bool engineOn = vehicleEngine.IsWorking ();
            bool neutralDRivingGearbox = engineOn && speedDriving && !isInGear;
            flankedNeutralGearDriving.Update(neutralDRivingGearbox);            
        }

        public override bool IsInfringing()
        {
            return flankedNeutralGearDriving!=null && flankedNeutralGearDriving.RawSignal ;
        }

        public override void Dispose()
        {
            if(_initialized)
                flankedNeutralGearDriving.OnHigh -= OnNeutralGearDrivingDetected;
            base.Dispose();
        }
    }
}
