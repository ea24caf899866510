/*
 * Owns the vehicle sensors, binds them to a vehicle, samples them and exposes their readings
 * through read-only properties. Sensors that work per physics step, such as the accelerometer and
 * odometer, are sampled in FixedUpdate. Time, self-alignment, vibration and rotation are sampled
 * in Update instead. Both loops do nothing until IsReady, which needs a bound vehicle base that
 * reports itself initialized. Binding goes through InjectDependencies or a direct SetVehicle call.
 */
namespace VehicleDynamics.Sensor {
    using UnityEngine;
    using TellaDor.Services;
    using ComponentBasedModel;
    using Zenject;

    public class SensorController : BaseVehicleComponent, ISensorController, IVehicleReliant {

        [SerializeField] TimeMeter timeMeter;
        [SerializeField] Accelerometer accelerometer;
        [SerializeField] Speedometer speedometer;
        [SerializeField] Odometer odometer;
        [SerializeField] SelftAlignmentTorque selftAlignmentTorque;
        [SerializeField] Vibration vibration;
        [SerializeField] Rotation rotation;
        [SerializeField] Suspension suspension;
        [SerializeField] Temperature temperature;
        [SerializeField] BrakePressure brakePressure;
        [SerializeField] EngineIdle engineIdle;
        [SerializeField] BrakeInMovement brakeInMovement;

        VehiclePhysics.VehicleBase _vehicleBase;

        [Inject] private IDataBusService databus;
        [Inject] private IVehicleService vehicleService;

        /// <summary>
        /// Either a missing vehicle base or one not yet initialized keeps both sampling loops idle.
        /// </summary>
        public bool IsReady { get { return _vehicleBase != null && _vehicleBase.initialized; } }

        void Update() {
            if (IsReady == false) {
                return;
            }

            // These are sampled once per rendered frame, so their readings update at frame rate
            // rather than physics rate.
            timeMeter.Sample();
            selftAlignmentTorque.Sample();
            vibration.Sample();
            rotation.Sample();
        }

        void FixedUpdate() {

            if (IsReady == false) {
                return;
            }

            // The accelerometer and odometer use Time.deltaTime, which is the fixed step here.
            accelerometer.Sample();
            speedometer.Sample();
            odometer.Sample();
            suspension.Sample();
            temperature.Sample();
            brakePressure.Sample();
            engineIdle.Sample();
            brakeInMovement.Sample();
        }

        public VehiclePhysics.VehicleBase Vehicle {
            get {
                return _vehicleBase;
            }
        }

        public float TimeInSeconds {
            get {
                return timeMeter.time;
            }
        }

        public float TimeInMinutes {
            get {
                return timeMeter.timeInMinutes;
            }
        }

        public string TimeInHhMm {
            get {
                return timeMeter.timeHhMm;
            }
        }

        public float SelfAligmentTorqueRaw {
            get {
                return selftAlignmentTorque.rawSelfAlignment;
            }
        }

        public float SelfAlignmentTorqueNormalized {
            get {
                return selftAlignmentTorque.normalizedSelfAlignment;
            }
        }

        /// <summary>
        /// Unclamped acceleration in the vehicle's local frame, before any noise filtering.
        /// </summary>
        public Vector3 LocalAcceleration {
            get {
                return accelerometer.localAcceleration;
            }
        }

        /// <summary>
        /// Local acceleration divided by 9.807, with no clamping or filtering.
        /// </summary>
        public Vector3 LocalAccelerationNormalized {
            get {
                return accelerometer.LocalAccelerationNormalized;
            }
        }

        /// <summary>
        /// Clamped to -1..1 per axis, and also filtered when the accelerometer's doFilterNoise is
        /// set.
        /// </summary>
        public Vector3 LocalAccelerationForPlatform {
            get {
                return accelerometer.localAccelerationForPlatform;
            }
        }

        public float SpeedInKmPerHour {
            get {
                return speedometer.speedKmPerHour;
            }
        }

        public float SpeedNormalized {
            get {
                return speedometer.speedNormalized;
            }
        }

        public float MeanSpeedInKmPerHour {
            get {
                return speedometer.meanSpeedKmPerHour;
            }
        }

        public Vector3 LocalVelocityRawInMeterPerSeconds {
            get {
                return speedometer.localVelocity;
            }
        }

        /// <summary>
        /// Random starting offset plus the kilometers traveled since the last bind.
        /// </summary>
        public float DistanceRecorder {
            get {
                return odometer.distanceRecorder;
            }
        }

        public float DistanceTraveledInMeters {
            get {
                return odometer.meters;
            }
        }

        public float DistanceTraveledInKilometers {
            get {
                return odometer.kilometers;
            }
        }

        public float RpmNormalized {
            get {
                return vibration.engineVibration.rpmNormalized;
            }
        }

        public float EngineVibrationRaw {
            get {
                return vibration.engineVibration.vibrationRaw;
            }
        }

        public float EngineVibrationNormalized {
            get {
                return vibration.engineVibration.vibrationNormalized;
            }
        }

        public float EngineStartingVibrationNormalized {
            get {
                return vibration.engineVibration.startVibrationNormalized;
            }
        }

        public float EngineStallingVibrationNormalized {
            get {
                return vibration.engineVibration.stallVibrationNormalized;
            }
        }

        public float EngineStoppingVibrationNormalized {
            get {
                return vibration.engineVibration.stopVibrationNormalized;
            }
        }

        public float GroundVibrationNormalized {
            get {
                return vibration.groundVibration.vibrationNormalized;
            }
        }

        public float AbsVibrationNormalized {
            get {
                return vibration.absVibration.vibrationNormalized;
            }
        }

        public Vector3 RotationRaw {
            get {
                return rotation.rotationRaw;
            }
        }

        public Vector3 RotationNormalized {
            get {
                return rotation.rotationNormalized;
            }
        }

        /// <summary>
        /// The tangent of the absolute pitch in radians capped at 1, not multiplied by 100; for
        /// example, 10 degrees reads about 0.176.
        /// </summary>
        public float SlopePercentage {
            get {
                return rotation.slopePercentage;
            }
        }

        public float SuspensionStability {
            get {
                return suspension.stability;
            }
        }

        public bool IsSuspensionStable {
            get {
                return suspension.isStable;
            }
        }

        public float EngineTemperature {
            get {
                return temperature.engineTemperature;
            }
        }

        public float OilTemperature {
            get {
                return temperature.oilTemperature;
            }
        }

        public float OilPressure {
            get {
                // The reciprocal of the oil temperature clamped to 14..20, times 100. It reads 5
                // at 20 or above and about 7.14 at 14 or below, so it falls as the temperature
                // rises.
                return 1.0f / Mathf.Clamp(temperature.oilTemperature, 14, 20) * 100;
            }
        }

        public float BrakePressure {
            get {
                return brakePressure.brakePressure;
            }
        }

        public bool EngineIdling {
            get {
                return engineIdle.isIdling;
            }
        }

        public bool EngineInertia {
            get {
                return engineIdle.hasIntertia;
            }
        }

        public bool BrakeInMovement {
            get {
                return brakeInMovement.brakeInMov;
            }
        }

        public override void InjectDependencies(IContainer container) {
            // Returns when already bound and initialized, so a repeat injection does not rebind.
            // Rebinding would, for example, zero the odometer and draw a new random start
            // distance.
            if (IsReady) {
                return;
            }
            
            Vehicle vehicle = container.GetVehicleComponent<Vehicle>();

            SetVehicle(vehicle);
        }

        public void SetVehicle(Vehicle vehicle) {

            // Stored first; every sensor binding that follows takes this same base or the vehicle
            // itself.
            _vehicleBase = vehicle.VehicleBase;

            timeMeter.SetVehicle(vehicle);
            accelerometer.SetVehiclePhysics(_vehicleBase);
            speedometer.SetVehiclePhysics(_vehicleBase);
            odometer.SetVehiclePhysics(_vehicleBase);
            selftAlignmentTorque.SetVehiclePhysics(_vehicleBase);
            vibration.SetVehiclePhysics(_vehicleBase);
            rotation.SetVehiclePhysics(_vehicleBase);
            suspension.SetVehiclePhysics(_vehicleBase);
            temperature.SetDataBus(databus);
            temperature.SetVehiclePhysics(_vehicleBase);
            temperature.SetTempValues(vehicleService);
            brakePressure.SetDataBus(databus);
            brakePressure.SetVehiclePhysics(_vehicleBase);
            engineIdle.SetVehicle(vehicle);
            brakeInMovement.SetVehicle(vehicle);
        }
    }
}
