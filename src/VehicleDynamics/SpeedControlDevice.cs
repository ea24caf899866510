/*
 * Runs a cruise control and a speed limiter on top of the speedControl block of a
 * VPVehicleController, as a state machine of Mode (which function) and Status (Deactive,
 * Preselected, Active). SetVehiclePhysics must be called first: it binds the controller, records
 * any limiter already configured there as a built-in default and creates the over-limit filter.
 * Preselect cycles the mode, and the ActiveAndSet methods engage it with a speed. Every transition
 * goes through SetModeAndStatus, which raises events and pushes the flags to the controller.
 * Speeds are held in m/s, and the km/h constants are converted where declared.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class SpeedControlDevice : VehicleDynamics.ComponentBasedModel.BaseVehicleComponent, ISpeedControlDevice, IVehiclePhysicsReliant
    {
        /// <summary>
        /// Level time at which Preselected status was entered, and 0 otherwise; a preselection not
        /// activated within PRESELECTED_TIMEOUT seconds is dropped.
        /// </summary>
        protected float preselectedTimeStamp;
        protected const float PRESELECTED_TIMEOUT = 5f;

        protected FilteredSignalEdge movingFasterThanSpeedLimitAnalysis;
        protected const float SPEED_LIMIT_WARNING_THROTTLE = 0.9f;
        /// <summary>
        /// 3 km/h expressed in m/s, because SpeedLimit and vehicleController.speed are both in m/s.
        /// </summary>
        protected const float SPEED_LIMIT_WARNING_DIFF = 3f /Utils.MeterPerSecond2KilometerPerHour;

        /// <summary>
        /// Limit steps are 1 km/h per short press and 5 km/h per long press, both expressed in m/s.
        /// </summary>
        protected const float SPEED_LIMIT_INCREASE = 1f / Utils.MeterPerSecond2KilometerPerHour;
        protected const float SPEED_LIMIT_INCREASE_MULT = 5f / Utils.MeterPerSecond2KilometerPerHour;

        protected const float CRUISE_SPEED_INCREASE = 1f / Utils.MeterPerSecond2KilometerPerHour;
        /// <summary>
        /// The continuous cruise rate is 5 km/h per second; it is scaled by Time.deltaTime when
        /// applied.
        /// </summary>
        protected const float CRUISE_SPEED_INCREASE_CONTINUOUS = 5f / Utils.MeterPerSecond2KilometerPerHour;

        /// <summary>
        /// 20 km/h in m/s: the lowest speed at which either function can be engaged or to which it
        /// can be adjusted down, and also the controller's minimum cruise speed.
        /// </summary>
        protected const float MIN_VALID_SPEED = 20f / Utils.MeterPerSecond2KilometerPerHour;
        protected const float ZERO = 0.001f;

        #region State vars

        public Mode CurrentMode { get; protected set; }
        public bool IsCruiseControlEnabled { get; protected set; }
        public bool IsSpeedLimiterEnabled { get; protected set; }

        public virtual bool IsCruiseControlActive
        {
            get { return vehicleController.speedControl.cruiseControl; }
            protected set { vehicleController.speedControl.cruiseControl = value; }
        }

        /// <summary>
        /// Reads the controller flag directly, so it can be true while this device is deactivated,
        /// because a built-in limiter stays on.
        /// </summary>
        public virtual bool IsSpeedLimiterActive
        {
            get { return vehicleController.speedControl.speedLimiter; }
            protected set { vehicleController.speedControl.speedLimiter = value; }
        }

        private VPVehicleController vehicleController;

        public Status CurrentStatus { get; protected set; }
        public bool IsPreselected { get { return CurrentStatus == Status.Preselected; } }
        public bool IsActive { get { return CurrentStatus == Status.Active; } }

        /// <summary>
        /// Converts the speed of the selected mode to km/h, even while that mode is only
        /// Preselected; Mode.None gives 0.
        /// </summary>
        public float TargetSpeedInKmH
        {
            get
            {
                if (CurrentMode == Mode.SpeedLimiter)
                    return SpeedLimit * Utils.MeterPerSecond2KilometerPerHour;
                else if (CurrentMode == Mode.CruiseControl)
                    return CruiseSpeed * Utils.MeterPerSecond2KilometerPerHour;
                else
                    return 0;
            }
        }

        public virtual float SpeedLimit
        {
            get { return vehicleController.speedControl.speedLimit; }
            protected set { vehicleController.speedControl.speedLimit = value; }
        }

        public virtual float CruiseSpeed
        {
            get { return vehicleController.speedControl.cruiseSpeed; }
            protected set { vehicleController.speedControl.cruiseSpeed = value; }
        }

        public bool IsTriyingMoveFasterThanSpeedLimit { get; protected set; }

        /// <summary>
        /// Limiter state found on the controller when it was bound. If the limiter was on, that
        /// limit caps user limits and is restored whenever the device is not actively limiting.
        /// </summary>
        protected bool speedLimiterActiveByDefault;
        protected float speedLimitByDefault;

        #endregion state vars

        public virtual event Action OnModeChanged;
        public virtual event Action OnStatusChanged;

        public virtual event Action OnTryingMoveFasterThanSpeedLimit;

        public virtual void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            vehicleController = (VPVehicleController)vehiclebase;

            vehicleController.speedControl.minSpeedForCC = MIN_VALID_SPEED;

            // Captured before SetModeAndStatus runs, because that method restores SpeedLimit from
            // speedLimitByDefault.
            speedLimiterActiveByDefault = vehicleController.speedControl.speedLimiter;
            speedLimitByDefault = vehicleController.speedControl.speedLimit;
            
            SetModeAndStatus(Mode.None, Status.Deactive);

            SpeedLimit = speedLimiterActiveByDefault ? speedLimitByDefault : 0;
            CruiseSpeed = 0;

            // The filter watches the over-limit flag, and its HighPulse raises
            // OnTryingMoveFasterThanSpeedLimit.
            movingFasterThanSpeedLimitAnalysis = new FilteredSignalEdge(() => IsTriyingMoveFasterThanSpeedLimit,
                0.1f, 2f);
        }

        protected virtual void Update()
        {
            // A stopped engine drops any selected mode, whether active or preselected.
            if (!Utils.IsEngineWorking(vehicleController))
            {
                if (CurrentMode != Mode.None)
                    Deactive();
            }

            CheckPreselectedTimeOut();
        }

        protected void CheckPreselectedTimeOut()
        {
            if (IsPreselected &&
                Time.timeSinceLevelLoad - preselectedTimeStamp > PRESELECTED_TIMEOUT)
            {
                Deactive();
            }
        }

        public void SetCruiseControlEnabled(bool e)
        {
            IsCruiseControlEnabled = e;
        }

        public void SetSpeedLimiterEnabled(bool e)
        {
            IsSpeedLimiterEnabled = e;
        }

        /// <summary>
        /// Advances the mode and leaves it Preselected, even when it was Active. With both
        /// functions enabled the cycle is None, SpeedLimiter, CruiseControl, then None again, which
        /// deactivates.
        /// </summary>
        public void Preselect()
        {
            var next = CalculateNextPreselectedMode();
            if (next == Mode.None)
                Deactive();
            else
                SetModeAndStatus(next, Status.Preselected);
        }

        protected Mode CalculateNextPreselectedMode()
        {
            // With only one function enabled, the cycle is that mode and then None; CruiseControl
            // always moves on to None.
            if (!IsSpeedLimiterEnabled && !IsCruiseControlEnabled)
                return Mode.None;
            else if (CurrentMode == Mode.None)
            {
                if (IsSpeedLimiterEnabled)
                    return Mode.SpeedLimiter;
                else
                    return Mode.CruiseControl;
            }
            else if (CurrentMode == Mode.SpeedLimiter)
            {
                if (IsCruiseControlEnabled)
                    return Mode.CruiseControl;
                else
                    return Mode.None;
            }
            else
                return Mode.None;
        }

        public void ActiveAndSetMemorizedSpeedAsSpeedLimit()
        {
            // Falls back to the current speed when nothing is memorized. It does the same when a
            // built-in limit exists and the stored limit equals it, because SetModeAndStatus
            // writes that default back outside an active limiter, so such a value carries no user
            // choice.
            if (SpeedLimit < ZERO || (speedLimiterActiveByDefault && speedLimitByDefault == SpeedLimit))
            {
                ActiveAndSetCurrentSpeedAsSpeedLimit();
                return;
            }

            ActiveAndSetSpeedLimit(SpeedLimit);
        }

        public virtual void ActiveAndSetCurrentSpeedAsSpeedLimit()
        {
            var newSpeed = Utils.SpeedInMeterPerSecond(vehicleController);
            ActiveAndSetSpeedLimit(newSpeed);
        }

        protected void ActiveAndSetSpeedLimit(float newSpeed)
        {
            // Refuses speeds below 20 km/h or above a built-in default limit, leaving mode and
            // status unchanged. The mode is kept as is, so after a Preselect this engages the
            // preselected mode; with Mode.None the controller stays in its default state and
            // SetSpeed writes nothing.
            if (newSpeed < MIN_VALID_SPEED || (speedLimiterActiveByDefault && newSpeed > speedLimitByDefault))
                return;

            SetModeAndStatus(CurrentMode, Status.Active);
            SetSpeed(newSpeed);
        }
        
        public void ActiveAndSetMemorizedSpeedAsCruiseSpeed()
        {
            // CruiseSpeed is never reset on deactivation, so once a cruise speed has been set, it
            // is reused.
            if (CruiseSpeed < ZERO)
            {
                ActiveAndSetCurrentSpeedAsCruiseSpeed();
                return;
            }

            ActiveAndSetCruiseSpeed(CruiseSpeed);
        }

        public virtual void ActiveAndSetCurrentSpeedAsCruiseSpeed()
        {
            var newSpeed = Utils.SpeedInMeterPerSecond(vehicleController);
            ActiveAndSetCruiseSpeed(newSpeed);
        }

        protected void ActiveAndSetCruiseSpeed(float newSpeed)
        {
            // Only the 20 km/h minimum applies here; there is no built-in ceiling.
            if (newSpeed < MIN_VALID_SPEED)
                return;

            SetModeAndStatus(CurrentMode, Status.Active);
            SetSpeed(newSpeed);
        }

        protected void SetSpeed(float newSpeed)
        {
            if (CurrentMode == Mode.SpeedLimiter)
                SpeedLimit = newSpeed;
            else if (CurrentMode == Mode.CruiseControl)
                CruiseSpeed = newSpeed;
        }

        public void Deactive()
        {
            SetModeAndStatus(Mode.None, Status.Deactive);
        }

        public void IncreaseSpeedLimit()
        {
            ChangeSpeedLimit(SPEED_LIMIT_INCREASE);
        }

        public void LongIncreaseSpeedLimit()
        {
            ChangeSpeedLimit(SPEED_LIMIT_INCREASE_MULT);
        }

        public void DecreaseSpeedLimit()
        {
            ChangeSpeedLimit(-SPEED_LIMIT_INCREASE);
        }

        public void LongDecreaseSpeedLimit()
        {
            ChangeSpeedLimit(-SPEED_LIMIT_INCREASE_MULT);
        }

        /// <summary>
        /// The ceiling is checked on the unclamped result and the whole step is refused: with a
        /// built-in limit of 90 km/h, 88 + 5 is ignored rather than capped at 90. Otherwise the
        /// result is floored at 20 km/h, so 21 - 5 gives 20. The change applies in any mode or
        /// status.
        /// </summary>
        protected void ChangeSpeedLimit(float deltaSpeed)
        {
            if (speedLimiterActiveByDefault && speedLimitByDefault < SpeedLimit + deltaSpeed)
            {
                return;
            }

            SpeedLimit = SpeedLimit + deltaSpeed;
            SpeedLimit = Mathf.Max(MIN_VALID_SPEED, SpeedLimit);
        }

        public void IncreaseCruiseSpeed()
        {
            ChangeCruiseSpeed(CRUISE_SPEED_INCREASE);
        }

        public void ContinuousIncreaseCruiseSpeed()
        {
            // At a 0.02 s frame this adds 0.1 km/h, which gives 5 km/h for each second the control
            // is held.
            ChangeCruiseSpeed(CRUISE_SPEED_INCREASE_CONTINUOUS * Time.deltaTime);
        }

        public void DecreaseCruiseSpeed()
        {
            ChangeCruiseSpeed(-CRUISE_SPEED_INCREASE);
        }

        public void ContinuousDecreaseCruiseSpeed()
        {
            ChangeCruiseSpeed(-CRUISE_SPEED_INCREASE_CONTINUOUS * Time.deltaTime);
        }

        protected void ChangeCruiseSpeed(float deltaSpeed)
        {
            CruiseSpeed = CruiseSpeed + deltaSpeed;
            CruiseSpeed = Mathf.Max(MIN_VALID_SPEED, CruiseSpeed);
        }

        /// <summary>
        /// Both fields are set before any event fires, so handlers see the new mode and status
        /// together, but the controller flags below are not yet updated when the handlers run.
        /// </summary>
        protected virtual void SetModeAndStatus(Mode newMode, Status newStatus)
        {
            var oldMode = CurrentMode;
            var oldStatus = CurrentStatus;

            CurrentMode = newMode;
            CurrentStatus = newStatus;

            if (oldMode != CurrentMode && OnModeChanged != null)
                OnModeChanged();
            if (oldStatus != CurrentStatus && OnStatusChanged != null)
                OnStatusChanged();

            // Refreshed on every transition, so preselecting again restarts the timeout.
            preselectedTimeStamp = CurrentStatus == Status.Preselected ? Time.timeSinceLevelLoad : 0;

            if (CurrentMode == Mode.None || CurrentStatus == Status.Deactive || CurrentStatus == Status.Preselected)
            {
                vehicleController.speedControl.speedLimiter = speedLimiterActiveByDefault;
                vehicleController.speedControl.cruiseControl = false;

                if(speedLimiterActiveByDefault)
                    SpeedLimit = speedLimitByDefault;

                return;
            }

            if (CurrentStatus == Status.Active &&
                CurrentMode == Mode.SpeedLimiter)
            {
                vehicleController.speedControl.speedLimiter = true;
                vehicleController.speedControl.cruiseControl = false;
                return;
            }

            if (CurrentStatus == Status.Active &&
                CurrentMode == Mode.CruiseControl)
            {
                // Cruise keeps the built-in limiter flag and limit, so a vehicle with a default
                // limit stays capped while cruising.
                vehicleController.speedControl.speedLimiter = speedLimiterActiveByDefault;
                vehicleController.speedControl.cruiseControl = true;

                if(speedLimiterActiveByDefault)
                    SpeedLimit = speedLimitByDefault;

                return;
            }
        }

        public enum Mode { CruiseControl, SpeedLimiter, None }
        public enum Status { Deactive, Preselected, Active }

        public void SetOtherSystemsInput(float throttlePedal, float brakePedal, float clutchPedal, bool retarderLever)
        {
            CheckMovingFasterThanSpeedLimit(throttlePedal);
            CheckDeactiveCruiseControlByInput(brakePedal, clutchPedal, retarderLever);
        }

        protected virtual void CheckMovingFasterThanSpeedLimit(float throttlePedal)
        {
            // Example: active limiter at 50 km/h, speed 48 km/h, throttle 0.95; the difference of
            // 2 km/h is within 3 km/h, so the flag is set. A speed above the limit gives a
            // negative difference and also counts.
            var speedDifference = SpeedLimit - vehicleController.speed;

            IsTriyingMoveFasterThanSpeedLimit = IsActive &&
                CurrentMode == Mode.SpeedLimiter &&
                throttlePedal >= SPEED_LIMIT_WARNING_THROTTLE &&
                speedDifference <= SPEED_LIMIT_WARNING_DIFF;

            movingFasterThanSpeedLimitAnalysis.Update();

            if (movingFasterThanSpeedLimitAnalysis.HighPulse && OnTryingMoveFasterThanSpeedLimit != null)
                OnTryingMoveFasterThanSpeedLimit();
        }

        protected void CheckDeactiveCruiseControlByInput(float brakePedal, float clutchPedal, bool retarderLever)
        {
            if (CurrentStatus == Status.Active &&
                CurrentMode == Mode.CruiseControl)
            {
                // Brake or clutch beyond 0.1, or the retarder lever, cancels active cruise; the
                // non-short-circuit | evaluates both operands but gives the same result as ||.
                if ((brakePedal > 0.1f || clutchPedal > 0.1f) | retarderLever)
                {
                    Deactive();
                }
            }
        }
    }
} 
