/*
 * Raises a braking infraction when the driver brakes hard at speed, without a roof overhead, while
 * an aquaplaning modifier is part of the environment configuration. Injection disables the
 * component so Unity does not call Update. Init tracks the environment configuration and registers
 * for the vehicle-ready callback, which fetches the input and rigidbody, builds the edge helper
 * and re-enables the component. Each frame Update feeds the helper one boolean, and the helper's
 * OnHigh event fires the infraction.
 */
using Perception;
using TellaDor.Services.EnvironmentService;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class BrakeOnAquaplaningInfraction : InfractionMonobehaviour
    {
        [SerializeField][Range(0.0f,1.0f)]
        private float _aquaplaningBrakePercent = 0.3f;
        [SerializeField]
        private float _minRequiredSpeed = 20f;

        private IEnvironmentService _environmentService;
        private VehicleDynamics.IVehicleService _vehicleService;
        private FilteredSignalEdge _flankedSettedSpeedLimit;
        private VehicleDynamics.IVehicleInput _vehicleInput;
        private bool _aquaplaningEnabled;
        private VehicleDynamics.IVehicleRigidbody _vehicleRigidbody;
        private IVehiclePerceptionController _vehiclePerception;

        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicleService, IEnvironmentService environmentService) {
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
            // Applies the current configuration at once instead of waiting for the next
            // OnEnvConfiguration event.
            EnviroConfigHandler(_environmentService.EnvironmentConfig);
        }

        private void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
        {
            // True when any applied modifier is an AquaplaningModifier, and false when the list is
            // empty.
            _aquaplaningEnabled = environmentconfiguration.ModifiersApplied.Any(p => p is AquaplaningModifier);
        }

        private void Update()
        {
            if (!_initialized || !_aquaplaningEnabled)
            {
                return;
            }

            // All three conditions must hold. With the defaults, a brake input of 0.5 (above 0.3)
            // at 35 km/h (above 20) under open sky gives true, while the same braking under a roof
            // gives false.
            var isActive = _vehicleInput.Brake() > _aquaplaningBrakePercent &&
                           _vehicleRigidbody.SpeedInKilometersPerHour() > _minRequiredSpeed &&
                           !_vehiclePerception.IsRoofed;

            _flankedSettedSpeedLimit.Update(isActive);
        }

        private void OnVehicleReady()
        {
            _vehicleInput = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IVehicleInput>();
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            _flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;
            // Set only after the references above are assigned, because Update dereferences them
            // as soon as both flags allow it.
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
