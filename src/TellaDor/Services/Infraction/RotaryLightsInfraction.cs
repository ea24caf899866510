/*
 * Reports an infraction when the main vehicle moves faster than 5 km/h in either direction while
 * the rotary light flag last received from the data bus is false. Two data bus keys feed the same
 * handler, so whichever of them changed last decides the flag. Each frame the condition goes into
 * a FilteredSignalEdge, whose OnHigh event fires the infraction event; IsInfringing reads its
 * RawSignal.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class RotaryLightsInfraction : InfractionMonobehaviour
    {
        private IDataBusService _databus;
        private IVehicleService _vehicleService;
        private FilteredSignalEdge _flankedRotary;
        private IVehicleRigidbody _vehicleRigidbody;
        private bool _infraction;
        private bool _light;
        [Inject]
        private void Construct(IVehicleService vehicleService,IDataBusService databus)
        {
            _vehicleService = vehicleService;
            // Kept disabled until Init has fetched the rigidbody and built the edge filter.
            enabled = false;
            _databus = databus;
        }
        public override void Init()
        {
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            _flankedRotary = new FilteredSignalEdge(0, 0);
            _databus.SubscribeOnChangeValue(DataBusKey.SnowplowRotaryLights, RotaryLights);
            _databus.SubscribeOnChangeValue(DataBusKey.RotaryLight, RotaryLights);
            enabled = true;
            _initialized = true;
            _flankedRotary.OnHigh += OnRotaryLights;
        }

        void OnRotaryLights()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized) return;
            // Absolute speed is used, so reversing at 6 km/h with the lights off counts the same
            // as driving forward, and exactly 5 km/h does not count.
            _infraction = !_light && Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) > 5;
            _flankedRotary.Update(_infraction);
        }
        
        void RotaryLights(DataBusObject dataBusObject)
        {
           _light = (bool)dataBusObject.Value;
        }
        
        public override bool IsInfringing()
        {
            return _flankedRotary != null && _flankedRotary.RawSignal;
        }
        public override void Dispose()
        {
            if (_initialized)
            {
                _databus.UnsubscribeOnChangeValue(DataBusKey.SnowplowRotaryLights, RotaryLights);
                _databus.UnsubscribeOnChangeValue(DataBusKey.RotaryLight, RotaryLights);
            }
            base.Dispose();
        }
        
    }
}
