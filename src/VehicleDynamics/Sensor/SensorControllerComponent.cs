/*
 * Collects sensor readings for a vehicle from other vehicle components fetched from the container,
 * and exposes them as ISensorController properties. InjectDependencies must run before FixedUpdate
 * does any work; until then the ready flag is false and FixedUpdate returns early. Each physics
 * step it reads inclinometer and accelerometer values, maps them to -1..1, and adds distance from
 * the current speed. While the engine works it also accumulates running time and a running mean of
 * speed. Several properties return fixed zero, true or false values instead of measured data.
 */
using System;
using VehicleDynamics.ComponentBasedModel;
using Zenject;
using UnityEngine;
using TellaDor.Services;

namespace VehicleDynamics.Sensor
{

    public class SensorControllerComponent : BaseVehicleComponent, ISensorController
    {

        private IEngineExtended _engine;
        private IStaticInfo _staticInfo;
        private IVehicleRigidbody _vehicle;
        private IInclinometer _inclinometer;
        private IAccelerometer _accelerometer;

        /// <summary>
        /// Only receives samples while the engine is working, so the mean ignores engine-off time.
        /// </summary>
        private TinyMean meanSpeedKmh = new TinyMean();

        private float metersTraveled = 0.00f;
        private float averageSpeedKmh = 0.00f;

        private float timeEngineWorkingSecs = 0.00f;
        private float timeEngineWorkingMins = 0.00f;

        /// <summary>
        /// Stays empty until the engine has worked for at least one step.
        /// </summary>
        private string timeHhMm = "";
        
        private TimeSpan timeSpan;

        private Vector3 attitude = new Vector3(0f, 0f, 0f);
        private Vector3 attitudeNorm = new Vector3(0f, 0f, 0f);
        private Vector3 accelerations = new Vector3(0f, 0f, 0f);
        private Vector3 accelerationsG = new Vector3(0f, 0f, 0f);
        private Vector3 accelsNorm = new Vector3(0f, 0f, 0f);

        /// <summary>
        /// Inclinometer input is clamped to plus or minus this value before mapping to -1..1.
        /// </summary>
        public float pitchMax = 15f;
        /// <summary>
        /// Acceleration input is clamped to plus or minus this value before mapping to -1..1.
        /// </summary>
        public float accelMax = 9.8f;

        private float engineTemp = 0f;
        private float oilTemp = 0f;

        [Inject]
        private IDataBusService databus;

        private bool _isReady = false;

        public override void InjectDependencies(IContainer container)
        {

            _engine = container.GetVehicleComponent<IEngineExtended>();
            _staticInfo = container.GetVehicleComponent<IStaticInfo>();
            _vehicle = container.GetVehicleComponent<IVehicleRigidbody>();
            _inclinometer = container.GetVehicleComponent<IInclinometer>();
            _accelerometer = container.GetVehicleComponent<IAccelerometer>();

            // Set only after every component lookup, and FixedUpdate checks it before using any of
            // them.
            _isReady = true;

        }

        public bool IsReady => _isReady;

        void Update()
        {

        }

        void FixedUpdate()
        {

            if (!IsReady) return;

            /* INCLI-ACELEROMETRES */
            
            attitude.z = _inclinometer.Rolling;
            attitude.x = _inclinometer.Pitching;
            // Pitch feeds x and roll feeds z. For example, 7.5 with pitchMax 15 maps to 0.5, and
            // anything beyond 15 maps to 1.
            attitudeNorm.x = NormalizeForPlatform(attitude.x, -pitchMax, pitchMax, -1f, 1f);
            attitudeNorm.z = NormalizeForPlatform(attitude.z, -pitchMax, pitchMax, -1f, 1f);

            // accelerations
            accelerations = _accelerometer.Acceleration;

            // accelerations in g
            accelerationsG = _accelerometer.Acceleration / 9.807f;

            // adjust proportions between Platform and Context
            accelsNorm.x = NormalizeForPlatform(-accelerations.x, -(accelMax), accelMax, -1f, 1f);
            // Each axis is clamped to plus or minus accelMax and mapped linearly; 4.9 with 9.8
            // gives 0.5. The x axis is negated before mapping.
            accelsNorm.y = NormalizeForPlatform(accelerations.y, -(accelMax), accelMax, -1f, 1f);
            accelsNorm.z = NormalizeForPlatform(accelerations.z, -(accelMax), accelMax, -1f, 1f);

            /* VELOCIDAD */

            metersTraveled += this.SpeedInKmPerHour * 1000.00f / 3600.00f * Time.deltaTime;

            /* ENGINE */

            if (_engine.IsWorking())
            {

                // engine working 
                meanSpeedKmh.Add(this.SpeedInKmPerHour);
                // The mean includes the speed just added, and it keeps its last value while the
                // engine is off.
                averageSpeedKmh = meanSpeedKmh.Mean;

                timeEngineWorkingSecs += Time.deltaTime;

                timeEngineWorkingMins = timeEngineWorkingSecs / 60.00f;

                timeSpan = TimeSpan.FromSeconds(timeEngineWorkingSecs);
                // Only the Hours and Minutes components are shown. Hours wraps at 24, and 3725
                // seconds gives "01:02".
                timeHhMm = string.Format("{0:D2}:{1:D2}", timeSpan.Hours, timeSpan.Minutes);

            }

            this.engineTemp = _engine.engineTemperature;
            // oilTemp takes the engine's refrigerantTemperature value, which also feeds
            // OilPressure below.
            this.oilTemp = _engine.refrigerantTemperature;


        }
        public float TimeInSeconds => timeEngineWorkingSecs;
        public float TimeInMinutes => timeEngineWorkingMins;
        public string TimeInHhMm => timeHhMm;
        public float SelfAligmentTorqueRaw => 0f;
        /// <summary>
        /// Speed over max speed, scaled by the vehicle's torque factor.
        /// </summary>
        public float SelfAlignmentTorqueNormalized => SpeedNormalized*_staticInfo.SelfAlignmentTorqueFactor;
        public Vector3 LocalAcceleration => accelerations;
        /// <summary>
        /// Returns the acceleration divided by 9.807, that is, in g.
        /// </summary>
        public Vector3 LocalAccelerationNormalized => accelerationsG;
        /// <summary>
        /// Scales the clamped -1..1 platform values by the vehicle's acceleration factor.
        /// </summary>
        public Vector3 LocalAccelerationForPlatform => accelsNorm*_staticInfo.AccelerationMSFactor;
        /// <summary>
        /// Rounded to two decimals; distance, mean speed and SpeedNormalized all read this rounded
        /// value.
        /// </summary>
        public float SpeedInKmPerHour => (float)Math.Round((double)_vehicle.SpeedInKilometersPerHour(), 2);
        public float SpeedNormalized => SpeedInKmPerHour / _staticInfo.MaxSpeed;
        public float MeanSpeedInKmPerHour => averageSpeedKmh;
        public Vector3 LocalVelocityRawInMeterPerSeconds => new Vector3(0f, 0f, 0f);
        public float DistanceRecorder => 0f;
        public float DistanceTraveledInMeters => metersTraveled;
        public float DistanceTraveledInKilometers => metersTraveled/1000f;
        public float RpmNormalized => _engine.Rpm() / _engine.MaxRpm;
        public float EngineVibrationRaw => 0f;
        public float EngineVibrationNormalized => _engine.NormalizedEngineVibration;
        public float EngineStartingVibrationNormalized => 0f;
        public float EngineStallingVibrationNormalized => 0f;
        public float EngineStoppingVibrationNormalized => 0f;
        public float GroundVibrationNormalized => 0f;
        public float AbsVibrationNormalized => 0f;
        public Vector3 RotationRaw => attitude;
        public Vector3 RotationNormalized => attitudeNorm;
        public float SlopePercentage => 0f;
        public float SuspensionStability => 0f;
        public bool IsSuspensionStable => true;
        public float EngineTemperature => engineTemp;
        public float OilTemperature => oilTemp;
        /// <summary>
        /// Derived from the oil temperature clamped to 14..20, as in SensorController: from 5 (at 20)
        /// to about 7.14 (at 14).
        /// </summary>
        public float OilPressure => 1.0f / Mathf.Clamp(oilTemp, 14, 20) * 100;
        public float BrakePressure => 0f;
        public bool EngineIdling => false;
        public bool EngineInertia => false;
        public bool BrakeInMovement => false;

        private float NormalizeForPlatform(float _in, float _inMin, float _inMax, float _outMin, float _outMax)
        {

            float _clampMin = Mathf.Clamp(_in, _inMin, _inMax);

            // Clamps the input, then maps it linearly. For example, 20 in -15..15 is clamped to
            // 15, and 2 / 30 * 30 - 1 = 1.
            return (_outMax - _outMin) / (_inMax - _inMin) * (_clampMin - _inMin) + _outMin;
        }

    }

}
