/*
 * Combines cruise control and a speed limiter. Each can be enabled, preselected, activated with
 * either the memorized or the current speed, adjusted up or down and deactivated. Pedal and
 * retarder inputs come in through one call, and events report mode changes, status changes and
 * attempts to go faster than the limit.
 */
using System;
using UnityEngine;

namespace VehicleDynamics
{
    public interface ISpeedControlDevice
    {
        SpeedControlDevice.Mode CurrentMode { get; }
        SpeedControlDevice.Status CurrentStatus { get; }
        bool IsPreselected { get; }
        bool IsActive { get; }
        bool IsCruiseControlEnabled { get; }
        bool IsSpeedLimiterEnabled { get; }
        bool IsCruiseControlActive { get; }
        bool IsSpeedLimiterActive { get; }
        float TargetSpeedInKmH { get; }
        float SpeedLimit { get; }
        float CruiseSpeed { get; }
        bool IsTriyingMoveFasterThanSpeedLimit { get; }
        event Action OnModeChanged;
        event Action OnStatusChanged;
        event Action OnTryingMoveFasterThanSpeedLimit;
        /// <summary>
        /// Takes throttle, brake and clutch pedal values and the retarder lever together in one
        /// call.
        /// </summary>
        void SetOtherSystemsInput(float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever);
        void SetCruiseControlEnabled(bool enabled);
        void SetSpeedLimiterEnabled(bool enabled);
        void Preselect();
        /// <summary>
        /// Each activation pairs a source, memorized or current speed, with a target, speed limit
        /// or cruise speed, which gives four variants.
        /// </summary>
        void ActiveAndSetMemorizedSpeedAsSpeedLimit();
        void ActiveAndSetCurrentSpeedAsSpeedLimit();
        void ActiveAndSetMemorizedSpeedAsCruiseSpeed();
        void ActiveAndSetCurrentSpeedAsCruiseSpeed();
        void Deactive();

        /// <summary>
        /// The speed limit changes through short and long steps, while cruise speed uses short and
        /// continuous steps below.
        /// </summary>
        void IncreaseSpeedLimit();
        void LongIncreaseSpeedLimit();
        void DecreaseSpeedLimit();
        void LongDecreaseSpeedLimit();

        void IncreaseCruiseSpeed();
        void ContinuousIncreaseCruiseSpeed();
        void DecreaseCruiseSpeed();
        void ContinuousDecreaseCruiseSpeed();
    }
    /// <summary>
    /// Off plus cruise and retarder modes, each of which also has a preselected variant.
    /// </summary>
    public enum PreselectionAutoSpeedMode
    {
        Off,
        Cruise,
        Retarder,
        CruisePreselected,
        RetarderPreSelected
    }
}
