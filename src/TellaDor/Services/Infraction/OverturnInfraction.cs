/*
 * Flags the vehicle tilting past a set inclination around its x or z rotation axis. Init resolves
 * the sensor controller, creates the filter with its OnHigh edge firing the infraction, and
 * enables Update.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;


namespace TellaDor.Services.Infraction
{
    public class OverturnInfraction : InfractionMonobehaviour
    {
        IVehicleService vehicleService;
        FilteredSignalEdge flankedOverturn;
        ISensorController vehicleSensor;
        [SerializeField]
        float inclinationForInfraction;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            this.vehicleService = vehicleService;
        }

        public override void Init()
        {
            vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            flankedOverturn = new FilteredSignalEdge(0.1f, 0.1f);
            flankedOverturn.OnHigh += OnOverturnDetected;            
            enabled = true;
            _initialized = true;
        }

        void OnOverturnDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if(!_initialized)
                return;
            // Either axis alone is enough: with a limit of 30, a raw rotation of (-31, 0, 5)
            // counts because |-31| >= 30.
            bool overturn = Mathf.Abs(vehicleSensor.RotationRaw.x) >= inclinationForInfraction || Mathf.Abs(vehicleSensor.RotationRaw.z) >= inclinationForInfraction;
            flankedOverturn.Update(overturn);
        }

        public override bool IsInfringing()
        {
            return flankedOverturn!=null && flankedOverturn.RawSignal;
        }

        public override void Dispose()
        {
            if(_initialized)
                flankedOverturn.OnHigh -= OnOverturnDetected;
            base.Dispose();
        }
    }
}
