/*
 * Flags the engine running while the selected lights are off. Construct picks the bus key for beam
 * or front work lights. Init subscribes to that key and to EngineRunning, so _light and _engineOn
 * mirror the latest bus values. Each frame, Update feeds their combination into a filter whose
 * OnHigh edge fires the infraction, and Dispose removes both subscriptions once initialized.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class NoLightsWhileEngineOnInfraction : InfractionMonobehaviour
    {
        public enum LightsType
        {
            BeamLights,
            WorkLights
        }

        public LightsType lightsType;

        DataBusKey busKey;

        IDataBusService _databus;
        IVehicleService _vehicleService;
        FilteredSignalEdge _flankedLights;

        bool _infraction;
        bool _light;
        bool _engineOn;

        [Inject]
        void Construct(IVehicleService vehicleService, IDataBusService databus)
        {
            _vehicleService = vehicleService;
            enabled = false;
            _databus = databus;
            // lightsType is read here, so its value at injection decides which lights are watched
            // for the component's whole life.
            busKey = (lightsType == LightsType.BeamLights) ? DataBusKey.BeamLights : DataBusKey.FrontWorkLights;
        }

        public override void Init()
        {
            _flankedLights = new FilteredSignalEdge(1, 5);
            _databus.SubscribeOnChangeValue(busKey, Lights);
            _databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, EngineOn);
            enabled = true;
            _initialized = true;
            _flankedLights.OnHigh += OnLights;
        }

        void OnLights()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // Both flags start false, so nothing is flagged until an engine-running value of true
            // arrives through EngineOn.
            _infraction = (_light == false) && (_engineOn == true);
            _flankedLights.Update(_infraction);
        }

        void Lights(DataBusObject dataBusObject)
        {
            _light = (bool)dataBusObject.Value;
        }

        void EngineOn(DataBusObject dataBusObject)
        {
            _engineOn = (bool)dataBusObject.Value;
        }

        public override bool IsInfringing()
        {
            return _flankedLights != null && _flankedLights.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                _databus.UnsubscribeOnChangeValue(busKey, Lights);
                _databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, EngineOn);
            }
            base.Dispose();
        }
    }
}
