/*
 * Watches the road ahead of the main vehicle and, when something is inside the nearest of three
 * zones sized from the current speed, blocks the brakes and throttle for a short spell.
 * Dependencies arrive in a set order: Inject supplies the services, SetVehicle or
 * InjectDependencies fetches the engine, brakes and throttle, Init sets the starting state, and
 * the vehicle-ready callback fills in the rigidbody and front offset and lets Update run. Each
 * frame Update reads the toggle button and resets while the device is switched off or the engine
 * is stopped. Otherwise it enables above 5 km/h, rebuilds DistanceToBrake, asks perception which
 * zones hold entities, and sets Mode from the nearest occupied zone.
 */
using TellaDor.Services;
using System;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using Zenject;

namespace VehicleDynamics
{
    public class BrakeAssistantDevice : BaseVehicleComponent, IBrakeAssistantDevice, IVehicleReliant
    {
        public enum Status { ENABLED, DISABLED };
        public enum Mode { DEFAULT, GREEN, YELLOW, ORANGE, RED }

        /// <summary>
        /// Zone limits in meters, nearest at index 0; the same array is rewritten every enabled
        /// frame and passed to perception.
        /// </summary>
        public float[] DistanceToBrake { get; } = new float[3];

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int brakeAssistantInput = 469;

        public event Action<Status> OnBrakeAssitantStatus;
        public event Action<Mode> OnBrakeAssitantMode;

        private bool _initialized;

        private IInputService _inputService;
        private IVehicleService _vehicleService;
        private ICoroutineService _coroutineService;
        private Perception.IVehiclePerceptionController _vehiclePerception;

        public bool IsBrakeAssistantDeviceEnabled { get; private set; }

        private Status _currentState;
        private Mode _currentMode = Mode.DEFAULT;
        private IVehicleRigidbody _vehicleRigidbody;
        private IEngine _engine;
        private IVehicleBrakes _brakes;
        private IVehicleThrotle _vehicleThrotle;

        public Status CurrentState
        {
            get => _currentState;
            private set
            {
                _currentState = value;
                // Every state assignment, including the first DISABLED one in Init, unblocks the
                // brakes and throttle, so those components must already be set when Init runs.
                ChangeVehicleDynamics(false);
                OnBrakeAssitantStatus?.Invoke(CurrentState);
            }
        }
        public Mode CurrentMode
        {
            get => _currentMode;
            private set
            {
                _currentMode = value;
                OnBrakeAssitantMode?.Invoke(CurrentMode);
            }
        }

        /// <summary>
        /// Seconds that BlockDynamics waits before Update may change the dynamics again.
        /// </summary>
        private float TimeDynamicsBlocked = 1f;
        /// <summary>
        /// True from a block until BlockDynamics clears it; while it is true, Update only polls the
        /// toggle button.
        /// </summary>
        private bool _dynamicsBlockedEnabled = false;

        /// <summary>
        /// Braking distance (meters)
        /// </summary>
        public float DFrenado { get; private set; }
        /// <summary>
        /// Speed in Kilometers per Hour
        /// </summary>
        public float SpeedInKilometersPerHour { get; private set; }
        /// <summary>
        /// Distance Limit when Brake Assistant dont have in consideration braking distance
        /// </summary>
        private float LimitDistance = 27f;
        /// <summary>
        /// Brake vehicle's consult (0:released to 10000:pisado)
        /// </summary>
        public float BrakeInput => _vehicleService.MainVehicle.Dynamics.VehicleBase.data.Get(0, 2);
        /// <summary>
        /// Accelerator vehicle's consult (0:released to 10000:pisado)
        /// </summary>
        public float ThrottleInput => _vehicleService.MainVehicle.Dynamics.VehicleBase.data.Get(0, 1);
        /// <summary>
        /// Offset Vehicle Distance based in pivot mesh to front of vehicle mesh in the axle Y
        /// </summary>
        public float OffsetVehicleToFront { get; private set; }

        [Inject]
        private void Inject(IInputService inputService,
            IVehicleService vehicleService,
            ICoroutineService coroutineService)
        {
            _inputService = inputService;
            _vehicleService = vehicleService;
            _coroutineService = coroutineService;
        }

        public void Init(bool parsedSettingsBrakeAssistant)
        {
            IsBrakeAssistantDeviceEnabled = parsedSettingsBrakeAssistant;

            // Perception
            _vehiclePerception = _vehicleService.MainVehicle.PerceptionController;

            // Waiting vehicle setted
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);

            CurrentState = Status.DISABLED;
            CurrentMode = Mode.DEFAULT;
        }
        private void OnVehicleReady()
        {
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            OffsetVehicleToFront = _vehicleService.MainVehicle.Dynamics.VehicleSizeQuery.LocalFrontPosition.z;
            
            // Update does nothing until this point, because it needs the rigidbody fetched here.
            enabled = true;
            _initialized = true;
        }

        /// <summary>
        /// Set Vehicle
        /// </summary>
        public void SetVehicle(Vehicle vehicle)
        {
            _engine = vehicle.GetInteriorComponent<IEngine>();
            _brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
            _vehicleThrotle = vehicle.GetInteriorComponent<IVehicleThrotle>();
        }

        public override void InjectDependencies(IContainer container)
        {
            var vehicle = container.GetVehicleComponent<Vehicle>();
            if (vehicle) SetVehicle(vehicle);
        }

        // INTERNAL

        /// <summary>
        /// Loop Methods to use Brake Assistant
        /// </summary>
        private void Update()
        {
            if (!_initialized)
                return;

            CheckInput();

            // Error: Cannot change dynamics because the vehicle is blocked
            if (_dynamicsBlockedEnabled)
                return;

            // Reset : Brake assistant OFF or Engine OFF
            if (IsBrakeAssistantDeviceEnabled == false || _engine.IsWorking() == false)
            {
                // The reset is skipped when the state is already DISABLED, so calling it every
                // frame does not raise events again.
                ResetSystem();
                return;
            }

            // Begin Brake Assistant
            UpdateState();

            // Brake Assistant OFF
            if (CurrentState == Status.DISABLED)
                return;

            // Mode Relative to Radar's distances
            DFrenado = Mathf.Pow(SpeedInKilometersPerHour, 2) / 180f;
            if (DFrenado >= LimitDistance)
            {
                // Example at 90 km/h: DFrenado is 8100 / 180 = 45 m, which is at least
                // LimitDistance, so the zones are 15, 30 and 45 m plus the front offset.
                DistanceToBrake[2] = DFrenado + OffsetVehicleToFront;
                DistanceToBrake[1] = (DFrenado * 2f / 3f) + OffsetVehicleToFront;
                DistanceToBrake[0] = (DFrenado / 3f) + OffsetVehicleToFront;
            }
            else
            {
                // Below the limit, the zones start at the braking distance and reach further
                // ahead. Example at 60 km/h: DFrenado is 3600 / 180 = 20 m, giving 20, about 33.3
                // and 80 m plus the offset, still growing from index 0 to 2.
                DistanceToBrake[2] = DFrenado + (DFrenado * 3f) + OffsetVehicleToFront;
                DistanceToBrake[1] = DFrenado + (DFrenado * 2f / 3f) + OffsetVehicleToFront;
                DistanceToBrake[0] = DFrenado + OffsetVehicleToFront;
            }

            // Parse perception distances
            var objectsDetected = _vehiclePerception.HasEntitiesInThisDistances(DistanceToBrake);

            // Update Mode using Perception's distance and Brake Vehicle
            if (objectsDetected[0])
            {
                // A block is requested every frame the nearest zone is occupied, but
                // ChangeVehicleDynamics acts only when no block is already running.
                ChangeVehicleDynamics(true);
                UpdateMode(Mode.RED);
            } else
            {
                // Releases the brakes and throttle as soon as the nearest zone is clear.
                ChangeVehicleDynamics(false);

                if (objectsDetected[1])
                    UpdateMode(Mode.ORANGE);
                else if (objectsDetected[2])
                    UpdateMode(Mode.YELLOW);
                else
                    UpdateMode(Mode.GREEN);
            }
        }

        private void ResetSystem()
        {
            // Update State
            if (CurrentState == Status.DISABLED)
                return;
            
            CurrentState = Status.DISABLED;
            CurrentMode = Mode.DEFAULT;
        }
        private void CheckInput()
        {
            // Input
            if (_inputService.GetButtonDown(brakeAssistantInput))
            {
                IsBrakeAssistantDeviceEnabled = !IsBrakeAssistantDeviceEnabled;
                // Turning the device on changes nothing here, since the state is already DISABLED;
                // turning it off sends an active device back to DISABLED and DEFAULT.
                ResetSystem();
            }
        }
        private void UpdateState()
        {
            SpeedInKilometersPerHour = _vehicleRigidbody.SpeedInKilometersPerHour();

            // 5 km/h is the switch point: at or above it, a DISABLED device starts in GREEN; below
            // it, an active device falls back to DISABLED and DEFAULT.
            if (SpeedInKilometersPerHour >= 5f)
            {
                if (CurrentState == Status.DISABLED)
                {
                    CurrentState = Status.ENABLED;
                    CurrentMode = Mode.GREEN;
                }
            } 
            // Reset : Stopped
            else if (CurrentState != Status.DISABLED)
            {
                CurrentState = Status.DISABLED;
                CurrentMode = Mode.DEFAULT;
            }
        }
        private void UpdateMode(Mode mode)
        {
            // Update calls this every frame, so the mode event is raised only when the mode
            // actually changes.
            if (CurrentMode == mode) return;

            CurrentMode = mode;
        }
        private void ChangeVehicleDynamics(bool blocked)
        {
            if(!blocked)
            {
                _brakes.Unblock(this);
                _vehicleThrotle.Unblock(this);
                _dynamicsBlockedEnabled = false;
            } 
            else if (!_dynamicsBlockedEnabled & blocked)
            {
                _brakes.Block(this);
                _vehicleThrotle.Block(this);

                _dynamicsBlockedEnabled = true;

                _coroutineService.StartCoroutine(this, BlockDynamics(TimeDynamicsBlocked));
            }
        }

        private IEnumerator<float> BlockDynamics(float seconds)
        {
            // Clears the flag after a single wait of the given seconds; the brakes and throttle
            // stay blocked until a later call unblocks them, for example when Update finds the
            // nearest zone clear.
            while (_dynamicsBlockedEnabled)
            {
                yield return CoroutineUtils.WaitForSeconds(seconds);
                _dynamicsBlockedEnabled = false;
            }
        }
    }
}
