/*
 * Flags driving faster than an allowed fraction of the user's lane speed during low or moderate
 * rain, snow or hail. Init subscribes to vehicle readiness and to environment changes, then
 * applies the current environment configuration at once. The filter and rigidbody exist only after
 * OnVehicleReady, which also sets _initialized and enables Update. EnviroConfigHandler sets
 * _badweather and _speedPercent, the shared state that Update reads each frame.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Infraction
{
    public class ModerateWeatherSpeedLimitInfraction : InfractionMonobehaviour
    {
        IEnvironmentService _environmentService;
        IVehicleService _vehicleService;
        ITrafficService _trafficService;
        IVehicleRigidbody _vehicleRigidbody;
        FilteredSignalEdge _flankedSettedSpeedLimit;
        bool _badweather;

        [SerializeField]
        [Range(0f, 1f)]
        float _moderateIntensityPercent = 0.7f;
        float _speedPercent = 1f;

        [Inject]
        void Inject(IVehicleService vehicleService, ITrafficService trafficService, IEnvironmentService environmentService)
        {
            enabled = false;
            _environmentService = environmentService;
            _vehicleService = vehicleService;
            _trafficService = trafficService;
        }

        public override bool IsInfringing()
        {
            return _flankedSettedSpeedLimit!=null && _flankedSettedSpeedLimit.RawSignal;
        }

        public override void Init()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _environmentService.OnEnvConfiguration += EnviroConfigHandler;
            // Applies the configuration already in place at Init, so the weather flags do not have
            // to wait for the next change event.
            EnviroConfigHandler(_environmentService.EnvironmentConfig);
        }

        void Update()
        {
            if(!_initialized)
                return;
            // Speed is taken as an absolute value, so reverse driving is checked too. In good
            // weather _badweather is false, which makes the whole condition false.
            bool speedLimitWeather = _badweather && Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) > _speedPercent * _trafficService.GetUserLaneSpeed();
            _flankedSettedSpeedLimit.Update(speedLimitWeather);
        }

        void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
        {
            switch (environmentconfiguration.CurrentWeather)
            {
                case EnvironmentParams.TWeather.RAINY:
                case EnvironmentParams.TWeather.SNOW:
                case EnvironmentParams.TWeather.HAIL:
                    // Only LOW and MODERATE intensity select the reduced fraction. Any other
                    // intensity of these weathers, and every other weather, resets to full lane
                    // speed with no infraction.
                    if (environmentconfiguration.CurrentIntensity == EnvironmentParams.TIntensity.MODERATE || environmentconfiguration.CurrentIntensity == EnvironmentParams.TIntensity.LOW)
                    {
                        _speedPercent = _moderateIntensityPercent;
                        _badweather = true;
                    }
                    else
                    {
                        _speedPercent = 1f;
                        _badweather = false;
                    }                        
                    break;
                default:
                    _speedPercent = 1f;
                    _badweather = false;
                    break;
            }
        }

        void OnVehicleReady()
        {
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;           
            _flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;
            enabled = true;
            _initialized = true;
        }

        void OnSettedSpeedLimitDetected()
        {
            FireInfractionEvent();
        }

        public override void Dispose()
        {
            if(_initialized)
            {
               _flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;
               _environmentService.OnEnvConfiguration -= EnviroConfigHandler;
            }               
            base.Dispose();
        }
    }
}
