/*
 * Flags hard braking at speed in the open during heavy rain, hail or snow. Setup runs in two
 * stages. Init subscribes to vehicle readiness and environment changes and applies the current
 * environment at once. OnVehicleReady later resolves the input and rigidbody, builds the
 * FilteredSignalEdge and enables Update. EnviroConfigHandler keeps _badweather current, and Update
 * feeds the filter only while it is set. The filter's OnHigh raises the infraction.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Services.EnvironmentService;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using Perception;

namespace TellaDor.Services.Infraction
{
    public class ExtremeWeatherBrakeInfraction : InfractionMonobehaviour
    {
        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;

        /// <summary>
        /// Edge filter for the braking condition, whose OnHigh raises the infraction.
        /// </summary>
        private FilteredSignalEdge _flankedSettedSpeedLimit;
        private IVehicleInput _vehicleInput;

        /// <summary> Value between 0 - 1 </summary>
        [SerializeField] [Range(0, 1)] private float _highIntensityBrakePercent = 0.3f;

        /// <summary>
        /// Set only by EnviroConfigHandler, and true just for high-intensity rain, hail or snow.
        /// </summary>
        private bool _badweather;

        /// <summary>
        /// In km/h, compared with SpeedInKilometersPerHour using a strict greater-than.
        /// </summary>
        [SerializeField] private float _minRequiredSpeed = 20;

        private IVehicleRigidbody _vehicleRigidbody;

        // culvert verification
        private IVehiclePerceptionController _vehiclePerception;

        [Inject]
        void Inject(IVehicleService vehicleService, IEnvironmentService environmentService)
        {
            enabled = false;
            _environmentService = environmentService;
            _vehicleService = vehicleService;
        }

        public override bool IsInfringing()
        {
            return _flankedSettedSpeedLimit != null && _flankedSettedSpeedLimit.RawSignal;
        }

        public override void Init()
        {
            // Read here rather than in OnVehicleReady, so MainVehicle must exist when Init runs.
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);

            _environmentService.OnEnvConfiguration += EnviroConfigHandler;
            // Applying the current configuration at once means weather set before Init is not
            // missed, and later changes arrive through the event.
            EnviroConfigHandler(_environmentService.EnvironmentConfig);
        }

        private void Update()
        {
            // Outside bad weather, the filter receives no input until the weather turns bad again.
            if (!_initialized || !_badweather)
                return;

            // With the defaults, braking at 0.5 while doing 30 km/h under open sky is flagged. The
            // same braking at 15 km/h or under a roof is not.
            bool infraction = _vehicleInput.Brake() > _highIntensityBrakePercent && _vehicleRigidbody.SpeedInKilometersPerHour() > _minRequiredSpeed
                              && _vehiclePerception.IsRoofed == false;

            _flankedSettedSpeedLimit.Update(infraction);
        }

        private void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
        {
            TWeather weather = environmentconfiguration.CurrentWeather;

            if (weather == TWeather.RAINY || weather == TWeather.HAIL || weather == TWeather.SNOW)
            {
                // Of these three weather types, only HIGH intensity counts, and lighter
                // intensities clear the flag.
                _badweather = environmentconfiguration.CurrentIntensity == TIntensity.HIGH;
            }
            else
            {
                _badweather = false;
            }
        }

        private void OnVehicleReady()
        {
            _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;

            _flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;

            enabled = true;
            // This flag, not Init, is what lets Update run and Dispose unsubscribe.
            _initialized = true;
        }

        private void OnSettedSpeedLimitDetected()
        {
            FireInfractionEvent();
        }
        public override void Dispose()
        {
            if (_initialized)
            {
                _flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;
                // Both subscriptions are removed together under the _initialized flag that
                // OnVehicleReady sets.
                _environmentService.OnEnvConfiguration -= EnviroConfigHandler;
            }
            base.Dispose();
        }
    }
}
