/*
 * Tracks the selected tire pressure mode, applies its ratio to the child VPTirePressureEmulator
 * and passes the mode name to the physic environment service. Dependencies arrive in three places:
 * Zenject supplies the services, InjectDependencies finds the vehicle base and emulator, and the
 * vehicle-ready callback hooks breakdown events. On each fixed step while enabled, the speed is
 * checked against the current mode's limit to set InflationSpeed to 0, 1 or 2. Puncture and
 * left-blowout breakdowns set InflationBurst to 0, 1 or 2, and both values are exposed read-only
 * alongside the mode flags.
 */
namespace VehicleDynamics.ComponentBasedModel {
    using Breakdown;
    using NorvoVia;
    using TellaDor.Services;
    using Zenject;

    public class TirePressureEmulatorComponent : BaseVehicleComponent, ITirePressureEmulatorComponent {

        public enum TirePressureType {
            Default,
            Road,
            Trail,
            Sand,
            Critic
        }

        [Inject] private IPhysicEnvironmentService _physicEnvironmentService;

        private bool _inflationLoad;
        private bool _inflationStandBy;
        /// <summary>
        /// Speed warning level: 0 within the mode's limit, 1 above it, 2 more than 20% above it;
        /// after Init only CheckVelocity changes it.
        /// </summary>
        private float _inflationSpeed;
        /// <summary>
        /// Breakdown level: 0 none, 1 puncture, 2 left blowout; the blowout wins when both are
        /// active.
        /// </summary>
        private float _inflationBurst;
        private bool _enableSystem;
        /// <summary>
        /// After SetInput handles a named mode exactly one of these four flags is true; Init only
        /// raises the trail flag.
        /// </summary>
        private bool _inflationRoad;
        private bool _inflationTrail;
        private bool _inflationSand;
        private bool _inflationCritic;

        private VehiclePhysics.VehicleBase _vehicleBase;
        private IVehicleService _vehicleService;
        private VehicleDynamics.Breakdown.IBreakdownController _breakdownController;
        private VehiclePhysics.VPTirePressureEmulator _vPTirePressureEmulator;

        /// <summary>
        /// Changed only by Init and by enabled SetInput calls, so SetEnableSystem can reapply it;
        /// it also picks the limit in GetExceededMaxSpeed.
        /// </summary>
        private TirePressureType _tirePressureState;

        private const float DefaultPressureRatio = 1f;

        private const float _roadPressureRatio = 1f;
        private const float _trailPressureRatio = 0.7f;
        private const float _sandPressureRatio = 0.4f;
        private const float _criticPressureRatio = 0f;

        /// <summary>
        /// Per-mode limits compared with the absolute vehicle speed; the Default mode has no limit,
        /// so it never raises a speed warning.
        /// </summary>
        private const float roadMaxSpeed = 30.5556f;
        private const float trailMaxSpeed = 18.0556f;
        private const float sandMaxSpeed = 8.33333f;
        private const float criticMaxSpeed = 2.77778f;

        private float currentSpeed;
        private bool isPunctureBreakDown;
        private bool isBlowoutLeftTireBreakDown;

        public bool EnableSystem { get { return _enableSystem; } }
        public float InflationBurst { get { return _inflationBurst; } }
        public float InflationSpeed { get { return _inflationSpeed; } }
        public bool InflationLoad { get { return _inflationLoad; } }
        public bool InflationStandBy { get { return _inflationStandBy; } }
        public bool InflationRoad { get { return _inflationRoad; } }
        public bool InflationTrail { get { return _inflationTrail; } }
        public bool InflationSand { get { return _inflationSand; } }
        public bool InflationCritic { get { return _inflationCritic; } }

        [Inject]
        private void Inject(IVehicleService vehicleService) {
            _vehicleService = vehicleService;
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady() {
            _breakdownController = _vehicleService.MainVehicle.BreakdownController;
            _breakdownController.OnBrokendown += OnBreakDown;
            _breakdownController.OnRepaired += OnBreakRepair;
        }

        public override void InjectDependencies(IContainer container) {
            // SetInput writes the emulator's pressureRatio, so this lookup must run before any
            // SetInput call made while the system is enabled.
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
            _vPTirePressureEmulator = _vehicleBase.GetComponentInChildren<VehiclePhysics.VPTirePressureEmulator>();
        }

        public override void OnFixedUpdate() {
            // Nothing updates while disabled, so InflationSpeed keeps its last value after the
            // system is switched off.
            if (_enableSystem && _vehicleBase.IsNotNull()) {
                currentSpeed = MathUtility.FastAbs(_vehicleBase.speed);
                CheckVelocity();
            }
        }

        public override void Init() {
            // Selects trail mode without writing the emulator ratio or notifying the environment
            // service; both happen on the next enabled SetInput, for example via
            // SetEnableSystem(true).
            _inflationLoad = false;
            _inflationStandBy = false;
            _inflationTrail = true;
            _tirePressureState = TirePressureType.Trail;
            _inflationSpeed = 0f;
            _inflationBurst = 0f;
        }

        public override void Shutdown() {
            _breakdownController.OnBrokendown -= OnBreakDown;
            _breakdownController.OnRepaired -= OnBreakRepair;
        }

        public void SetEnableSystem(bool enableSystem) {
            // Reapplies the stored mode, so enabling pushes its ratio and material at once;
            // disabling leaves the last ratio on the emulator because SetInput returns early.
            _enableSystem = enableSystem;
            SetInput(_tirePressureState);
        }

        public void SetInput(TirePressureType tirePressureType) {
            // While disabled the requested mode is dropped, not stored.
            if (_enableSystem == false) {
                return;
            }

            _tirePressureState = tirePressureType;

            switch (tirePressureType) {
                case TirePressureType.Road: {
                        _vPTirePressureEmulator.pressureRatio = _roadPressureRatio;
                        _inflationRoad = true;
                        _inflationTrail = false;
                        _inflationSand = false;
                        _inflationCritic = false;
                        break;
                    }
                case TirePressureType.Trail: {
                        _vPTirePressureEmulator.pressureRatio = _trailPressureRatio;
                        _inflationRoad = false;
                        _inflationTrail = true;
                        _inflationSand = false;
                        _inflationCritic = false;
                        break;
                    }
                case TirePressureType.Sand: {
                        _vPTirePressureEmulator.pressureRatio = _sandPressureRatio;
                        _inflationRoad = false;
                        _inflationTrail = false;
                        _inflationSand = true;
                        _inflationCritic = false;
                        break;
                    }
                case TirePressureType.Critic: {
                        _vPTirePressureEmulator.pressureRatio = _criticPressureRatio;
                        _inflationRoad = false;
                        _inflationTrail = false;
                        _inflationSand = false;
                        _inflationCritic = true;
                        break;
                    }
                // Default leaves the ratio and flags as they were, yet still reaches the material
                // update below.
                default: {
                        break;
                    }
            }

            // The enum name, for example "Sand" or "Default", is passed on every enabled call.
            _physicEnvironmentService.UpdatePhysicMaterialWithPressureTire(_tirePressureState.ToString());
        }

        public void SetInflationLoad(bool load) {
            _inflationLoad = load;
        }

        public void SetInflationStandBy(bool standBy) {
            _inflationStandBy = standBy;
        }

        private void SetInflationSpeed(float state) {
            _inflationSpeed = state;
        }

        private void SetInflationBurst(float state) {
            _inflationBurst = state;
        }

        private void CheckVelocity() {
            // Recomputes the level from scratch each step. In trail mode the limit is 18.0556 and
            // the upper threshold 21.6667, so speed 15 gives 0, speed 20 gives 1 and speed 23
            // gives 2.
            float exceededMaxSpeed = 0f;
            float inflationSpeedState = 0f;

            // During a left blowout (level 2) speed warnings are suppressed and the level falls to
            // 0.
            if (_inflationBurst != 2) {
                exceededMaxSpeed = GetExceededMaxSpeed();

                if (exceededMaxSpeed > 0) {
                    inflationSpeedState = IsSpeedExceeded20Percent(exceededMaxSpeed) ? 2 : 1;
                }
            }

            // Equal values skip the setter, so the field is written only on a change.
            if (_inflationSpeed == (inflationSpeedState)) {
                return;
            }

            SetInflationSpeed(inflationSpeedState);
        }

        private float GetExceededMaxSpeed() {
            // Returns the current mode's limit when the speed is above it, otherwise 0;
            // CheckVelocity treats a positive result as the sign that the limit was crossed.
            float exceededMaxSpeed = 0f;

            switch (_tirePressureState) {
                case TirePressureType.Road: {
                        if (currentSpeed > roadMaxSpeed) {
                            exceededMaxSpeed = roadMaxSpeed;
                        }
                        break;
                    }
                case TirePressureType.Trail: {
                        if (currentSpeed > trailMaxSpeed) {
                            exceededMaxSpeed = trailMaxSpeed;
                        }
                        break;
                    }
                case TirePressureType.Sand: {
                        if (currentSpeed > sandMaxSpeed) {
                            exceededMaxSpeed = sandMaxSpeed;
                        }
                        break;
                    }
                case TirePressureType.Critic: {
                        if (currentSpeed > criticMaxSpeed) {
                            exceededMaxSpeed = criticMaxSpeed;
                        }
                        break;
                    }
            }

            return exceededMaxSpeed;
        }

        private bool IsSpeedExceeded20Percent(float exceededMaxSpeed) {
            // The threshold is 1.2 times the limit; for example, 8.33333 in sand mode gives 10.0.
            float _20Percent = exceededMaxSpeed + (exceededMaxSpeed * 0.20f);
            return (currentSpeed > _20Percent);
        }

        private void OnBreakDown(Breakdown breakdown) {
            // Only puncture and left-blowout breakdowns are tracked; other ids return before the
            // level is recomputed.
            if (breakdown.Id == VehicleDynamics.Breakdown.Id.Puncture) {
                isPunctureBreakDown = true;
            }
            else if (breakdown.Id == VehicleDynamics.Breakdown.Id.BlowoutLeftTire) {
                isBlowoutLeftTireBreakDown = true;
            }
            else {
                return;
            }

            UpdateInflationBurst();
        }

        private void OnBreakRepair(Breakdown breakdown) {
            // Repair clears only the matching flag, so repairing a blowout while a puncture
            // remains drops the level from 2 to 1.
            if (breakdown.Id == VehicleDynamics.Breakdown.Id.Puncture) {
                isPunctureBreakDown = false;
            }
            else if (breakdown.Id == VehicleDynamics.Breakdown.Id.BlowoutLeftTire) {
                isBlowoutLeftTireBreakDown = false;
            }
            else {
                return;
            }

            UpdateInflationBurst();
        }

        private void UpdateInflationBurst() {
            float state = 0f;

            if (isBlowoutLeftTireBreakDown) {
                state = 2f;
            }
            else if (isPunctureBreakDown) {
                state = 1f;
            }
            else {
                state = 0f;
            }

            if (_inflationBurst == (state)) {
                return;
            }

            SetInflationBurst(state);
        }
    }
}
