/*
 * Flags exceeding a reduced speed limit during heavy rain, hail or snow. Init subscribes to
 * vehicle readiness and environment changes and applies the current environment at once.
 * OnVehicleReady then resolves the rigidbody, builds the FilteredSignalEdge and enables Update.
 * EnviroConfigHandler sets both _badweather and the allowed fraction of the user lane's speed.
 * Update compares the absolute speed with that reduced limit and feeds the result to the filter,
 * whose OnHigh raises the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.EnvironmentService;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.Services.Infraction
{
    public class ExtremeWeatherSpeedLimitInfraction : InfractionMonobehaviour
    {
        private IEnvironmentService _environmentService;

        private IVehicleService _vehicleService;

        private ITrafficService _trafficService;

        private IVehicleRigidbody _vehicleRigidbody;

        private FilteredSignalEdge _flankedSettedSpeedLimit;

        /// <summary> Value between 0 - 1 </summary>
        [SerializeField] [Range(0, 1)] private float _highIntensityPercent = 0.5f;

        /// <summary>
        /// The multiplier applied to the lane speed, which is 1 outside bad weather and
        /// _highIntensityPercent during it.
        /// </summary>
        private float _speedPercent = 1;
        private bool _badweather;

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
            return _flankedSettedSpeedLimit != null && _flankedSettedSpeedLimit.RawSignal;
        }

        public override void Init()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _environmentService.OnEnvConfiguration += EnviroConfigHandler;
            EnviroConfigHandler(_environmentService.EnvironmentConfig);
        }

        private void Update()
        {
            // Outside bad weather, the filter receives no input until the weather turns bad again.
            if (!_initialized || !_badweather)
                return;

            // Mathf.Abs makes reversing count like driving forward. The lane speed is read every
            // frame, so a change of lane limit applies at once.
            bool infraction = Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) > _speedPercent * _trafficService.GetUserLaneSpeed();

            _flankedSettedSpeedLimit.Update(infraction);
        }

        private void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
        {
            TWeather weather = environmentconfiguration.CurrentWeather;

            if (weather == TWeather.RAINY || weather == TWeather.HAIL || weather == TWeather.SNOW)
            {
                // Only HIGH intensity of rain, hail or snow lowers the limit, and lighter
                // intensity resets it to the full lane speed.
                if (environmentconfiguration.CurrentIntensity == TIntensity.HIGH)
                {
                    _speedPercent = _highIntensityPercent;
                    _badweather = true;
                    return;
                }
                else
                {
                    _speedPercent = 1;
                    _badweather = false;
                    return;
                }
            }
            // Any other weather also resets the multiplier and clears the flag.
            _speedPercent = 1;
            _badweather = false;
        }

        private void OnVehicleReady()
        {
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            _flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;

            enabled = true;
            // This flag, set only once the vehicle is ready, is what lets Update run and Dispose
            // unsubscribe.
            _initialized = true;
        }
        private void OnSettedSpeedLimitDetected()
        {
            FireInfractionEvent();
        }
        public override void Dispose()
        {
            if(_initialized)
            {
                _flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;
                // The environment subscription made in Init is removed here along with the
                // filter's.
                _environmentService.OnEnvConfiguration -= EnviroConfigHandler;
            }
            base.Dispose();
        }
    }
}
