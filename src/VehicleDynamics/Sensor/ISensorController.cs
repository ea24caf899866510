using UnityEngine;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// Offers raw, normalized and platform-scaled forms of the same quantities.
    /// </summary>
    public interface ISensorController
    {
        float TimeInSeconds { get; }
        float TimeInMinutes { get; }
        string TimeInHhMm { get; }

        float SelfAligmentTorqueRaw { get; }
        float SelfAlignmentTorqueNormalized { get; }

        Vector3 LocalAcceleration { get; }
        Vector3 LocalAccelerationNormalized { get; }
        /// <summary>
        /// Acceleration prepared for the motion platform, next to the raw and normalized forms.
        /// </summary>
        Vector3 LocalAccelerationForPlatform { get; }

        float SpeedInKmPerHour { get; }
        float MeanSpeedInKmPerHour { get; }
        float SpeedNormalized { get; }
        Vector3 LocalVelocityRawInMeterPerSeconds { get; }

        float DistanceTraveledInMeters { get; }
        float DistanceTraveledInKilometers { get; }
        /// <summary>
        /// DistanceRecorder is a separate value from the two traveled-distance properties.
        /// </summary>
        float DistanceRecorder { get; }

        /// <summary>
        /// RPM of the vehicle
        /// </summary>
        float RpmNormalized { get; }

        /// <summary>
        /// EngineVibrationRaw has a normalized counterpart below.
        /// </summary>
        float EngineVibrationRaw { get; }

        /// <summary>
        /// Normalized RPM
        /// </summary>
        float EngineVibrationNormalized { get; }

        /// <summary>
        /// Normalized RPM during Engine Starting to simulate vibration
        /// </summary>
        float EngineStartingVibrationNormalized { get; }

        /// <summary>
        /// Normalized RPM during entering low RPM to simulate vibration.
        /// </summary>
        float EngineStallingVibrationNormalized { get; }

        /// <summary>
        /// Normalized RPM during Engine Stoping to simulate vibration
        /// </summary>
        float EngineStoppingVibrationNormalized { get; }

        /// <summary>
        /// Vibration emulating the ground irregularity
        /// </summary>
        float GroundVibrationNormalized { get; }

        /// <summary>
        /// Vibration emulating the ABS
        /// </summary>
        float AbsVibrationNormalized { get; }

        Vector3 RotationRaw { get; }
        Vector3 RotationNormalized { get; }
        float SlopePercentage { get; }
        float SuspensionStability { get; }
        /// <summary>
        /// IsSuspensionStable is the boolean form of SuspensionStability.
        /// </summary>
        bool IsSuspensionStable { get; }

        /// <summary>
        /// The engine temperature with an estimation from -80C to 114C
        /// </summary>
        float EngineTemperature { get; }

        /// <summary>
        /// The oil temperature with an estimation based on the engine temperature
        /// </summary>
        float OilTemperature { get; }

        /// <summary>
        /// The oil pressure based on engine temperature
        /// </summary>
        float OilPressure { get; }

        /// <summary>
        /// The pneumatic brake pressure at time
        /// </summary>
        float BrakePressure { get; }

        /// <summary>
        /// Checks if the engine is at the idle rpm or bellow it
        /// </summary>
        bool EngineIdling { get; }

        /// <summary>
        /// Checks if there is an event of engine inertia
        /// </summary>
        bool EngineInertia { get; }

        /// <summary>
        /// Checks `when the brake signal is active in the motion of the car`
        /// </summary>
        bool BrakeInMovement { get; }

    }
}
