/*
 * Raises a braking infraction when the driver brakes hard at speed, without a roof overhead, while
 * the configured weather is icy. Injection disables the component. Init follows the environment
 * configuration and registers for vehicle readiness, and the ready callback fetches the input and
 * rigidbody, creates the edge helper and turns Update back on. Update then feeds the helper one
 * boolean per frame, and the helper's OnHigh event fires the infraction.
 */
using Perception;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    using VehicleDynamics;

    public class BrakeOnIcyTrackInfraction : InfractionMonobehaviour
    {
        [SerializeField][Range(0.0f,1.0f)]
        private float _icyTrackBrakePercent = 0.3f;
        [SerializeField]
        private float _minRequiredSpeed = 20f;
        
        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;
        private FilteredSignalEdge _flankedSettedSpeedLimit;
        private IVehicleInput _vehicleInput;
        private bool _icyEnabled;
        private IVehicleRigidbody _vehicleRigidbody;
        private IVehiclePerceptionController _vehiclePerception;

        [Inject]
        private void Inject(IVehicleService vehicleService, IEnvironmentService environmentService) {
            enabled = false;
            _environmentService = environmentService;
            _vehicleService = vehicleService;
        }

        public override bool IsInfringing() {
            return _flankedSettedSpeedLimit != null && _flankedSettedSpeedLimit.RawSignal;
        }

        public override void Init() {
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _environmentService.OnEnvConfiguration += EnviroConfigHandler;
            // Reads the weather in force now. Later changes arrive through the OnEnvConfiguration
            // subscription.
            EnviroConfigHandler(_environmentService.EnvironmentConfig);
        }

        private void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
        {
            // Only the ICY weather value enables the check and any other weather turns it off.
            // Because Update reads this flag each frame, a change during the exercise applies from
            // the next frame.
            _icyEnabled = environmentconfiguration.CurrentWeather == EnvironmentService.EnvironmentParams.TWeather.ICY;
        }

        private void Update()
        {
            if (!_initialized || !_icyEnabled)
            {
                return;
            }

            // Worked example with the defaults: brake 0.4 exceeds 0.3 and 25 km/h exceeds 20, so a
            // vehicle without a roof overhead yields true. A brake of exactly 0.3, or a speed of
            // exactly 20 km/h, yields false because both comparisons are strict.
            var isActive = _vehicleInput.Brake() > _icyTrackBrakePercent &&
                           _vehicleRigidbody.SpeedInKilometersPerHour() > _minRequiredSpeed && 
                           !_vehiclePerception.IsRoofed;

            _flankedSettedSpeedLimit.Update(isActive);
        }

        private void OnVehicleReady()
        {
            _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            _flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;
            enabled = true;
            _initialized = true;
        }

        private void OnSettedSpeedLimitDetected()
        {
            FireInfractionEvent();
        }

        public override void Dispose() {
            if (_initialized)
            {
                _flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;
                _environmentService.OnEnvConfiguration -= EnviroConfigHandler;
            }
            base.Dispose();
        }
    }
}
