/*
 * Watches the main vehicle's tilt and cargo each frame and raises infractions through two
 * FilteredSignalEdge filters. One is fed tilt past inclinationForInfraction while cargo grows, the
 * other tilt alone. Init fetches the sensor and cargo manager, and it enables the component only
 * when both exist. Update compares the current cargo with the amount stored on the previous frame
 * to tell whether loading is happening.
 */
using UnityEngine;
using UnityEngine.Assertions;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class WrongDiggingOperationInfraction : InfractionMonobehaviour
    {
        private IVehicleService vehicleService;
        private FilteredSignalEdge flankedWrongDiggingOperation;
        private ISensorController vehicleSensor;
        private ISceneryCargoManager cargoManager;
        private IDeformableTerrainsOperationsService deformableTerrainsOperationsService;
        private FilteredSignalEdge flankedMovingInclinedForALongTime;

        [SerializeField]
        private float inclinationForInfraction;
        /// <summary>
        /// Cargo amount from the previous frame. It starts at 0, so any cargo already present on
        /// the first update counts as digging.
        /// </summary>
        private float _lastCargo;
        private bool isDigging;
        private bool wrongInclination;

        [Inject]
        void Inject(IVehicleService vehicleService, IDeformableTerrainsOperationsService deformableTerrainsOperationsService)
        {
            this.enabled = false;
            this.vehicleService = vehicleService;
            this.deformableTerrainsOperationsService = deformableTerrainsOperationsService;
        }

        public override void Init()
        {
            vehicleSensor = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            cargoManager = this.deformableTerrainsOperationsService.GetCargoManager();
            
            // Both edges call FireInfractionEvent when they go high.
            flankedWrongDiggingOperation = new FilteredSignalEdge(0f, 3f);
            flankedMovingInclinedForALongTime = new FilteredSignalEdge(20f, 0.5f);

            flankedWrongDiggingOperation.OnHigh += OnWrongDiggingOperationDetected;
            flankedMovingInclinedForALongTime.OnHigh += OnMovingForTooLongDetected;
            // Without a cargo manager or sensor, the component stays disabled and uninitialized,
            // so Update returns at once.
            if(cargoManager != null && vehicleSensor != null)
            {
                this.enabled = true;
                _initialized = true;
            }
        }

        private void OnWrongDiggingOperationDetected()
        {
            FireInfractionEvent();
        }

        private void OnMovingForTooLongDetected()
        {
            FireInfractionEvent();
        }

        void Update()
        {
            if (!_initialized)
                return;

            // Cargo rising since the last frame counts as digging, e.g. 3.0 then 3.4 is true,
            // while 3.4 then 3.4 is false.
            isDigging = cargoManager.CargoInVehicle > _lastCargo;
            // Pitch (x) counts only at or above the threshold, in one direction; roll (z) counts
            // either way by absolute value. With a threshold of 15, x = -20 passes but z = -20
            // does not.
            wrongInclination = vehicleSensor.RotationRaw.x >= inclinationForInfraction ||
                Mathf.Abs(vehicleSensor.RotationRaw.z) >= inclinationForInfraction; 
                
            flankedMovingInclinedForALongTime.Update(wrongInclination);
            flankedWrongDiggingOperation.Update(wrongInclination && isDigging);
            // Stored after the checks, so the next frame compares against this frame's cargo.
            _lastCargo = cargoManager.CargoInVehicle;

        }



        public override bool IsInfringing()
        {
            // Reflects only the digging edge, not the edge for staying tilted.
            return flankedWrongDiggingOperation != null && flankedWrongDiggingOperation.RawSignal;
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                flankedWrongDiggingOperation.OnHigh -= OnWrongDiggingOperationDetected;
            }
            base.Dispose();
        }
    }
}
