/*
 * Flags driving without the selected lights, or having them on when cargo starts to load.
 * Construct picks the data bus key for beam or front work lights. Init subscribes to that key and
 * to the cargo key, so _light and _dumperLoad follow bus changes. Update feeds the combined
 * condition into a filter whose OnHigh edge fires the infraction and clears the load flag.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class NoLightsWhileDrivingInfraction : InfractionMonobehaviour
    {
        public enum LightsType
        {
            BeamLights,
            WorkLights
        }

        public LightsType _lightsType;

        DataBusKey _lightsBusKey;
        DataBusKey _dumperloadBusKey;

        IDataBusService _databus;
        IVehicleService _vehicleService;
        FilteredSignalEdge _flankedLights;
        IVehicleRigidbody _vehicleRigidbody;

        bool _infraction;
        bool _light;
        /// <summary>
        /// Latched true when loading starts with the lights on, and cleared only in OnLights, so it
        /// stays set until the infraction has fired.
        /// </summary>
        bool _LightsDuringLoad;
        float _dumperLoad;
        float _previousDumperLoad;

        [Inject]
        void Construct(IVehicleService vehicleService, IDataBusService databus)
        {
            _vehicleService = vehicleService;
            enabled = false;
            _LightsDuringLoad = false;
            _dumperLoad = 0;
            _previousDumperLoad = 0;
            _databus = databus;

            if (_lightsType == LightsType.BeamLights)
            {
                _lightsBusKey = DataBusKey.BeamLights;
            } else
            {
                _lightsBusKey = DataBusKey.FrontWorkLights;
            }

            _dumperloadBusKey = DataBusKey.CargoInVehicle;
        }

        public override void Init()
        {
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            _flankedLights = new FilteredSignalEdge(0, 0);
            _databus.SubscribeOnChangeValue(_lightsBusKey, Lights);
            _databus.SubscribeOnChangeValue(_dumperloadBusKey, DumperLoadOnChange);
            enabled = true;
            _initialized = true;
            _flankedLights.OnHigh += OnLights;
        }

        void OnLights()
        {
            FireInfractionEvent();
            // Clearing the latch after firing lets the load case be reported again at the next
            // load start.
            _LightsDuringLoad = false;
        }

        void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // Lights off above 2 km/h counts, and so does a pending load latch. _light starts
            // false and changes only through Lights.
            _infraction = ((_light == false) && (_vehicleRigidbody.SpeedInKilometersPerHour() > 2)) || _LightsDuringLoad;
            _flankedLights.Update(_infraction);
        }

        void Lights(DataBusObject dataBusObject)
        {
            _light = (bool)dataBusObject.Value;
        }

        void DumperLoadOnChange(DataBusObject dataBusObject)
        {
            _previousDumperLoad = _dumperLoad;
            _dumperLoad = (float)dataBusObject.Value;
            // Only a step from exactly zero load to a positive load counts. Going from 0 to 2.5
            // with the lights on latches; going from 2.5 to 3 does not.
            if ((_light == true) && (_previousDumperLoad == 0) && (_dumperLoad > 0))
            {
                _LightsDuringLoad = true;
            }
            _previousDumperLoad = _dumperLoad;
        }

        public override bool IsInfringing()
        {
            return _flankedLights != null && _flankedLights.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                _databus.UnsubscribeOnChangeValue(_lightsBusKey, Lights);
            }

            base.Dispose();
        }
    }
}
