/*
 * Backs the abstract speed-control device with an electric vehicle controller. Each state property
 * reads and writes the controller's speedControl fields directly, so base-class logic acts on the
 * physics at once. InjectDependencies must run before Update: it stores the controller's own
 * limiter setting as the default and resets the mode to None/Deactive. SetModeAndStatus raises
 * change events and then pushes the matching limiter and cruise flags. Warnings about pushing
 * against the limit pass through a filtered edge detector.
 */
using VehiclePhysics.Specialized;
using System;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class ElectricSpeedControlDevice: SpeedControlDevice
    {
        VPElectricVehicleController _electricVehicleController;

        public override event System.Action OnModeChanged;
        public override event System.Action OnStatusChanged;
        public override event System.Action OnTryingMoveFasterThanSpeedLimit;

        public override bool IsCruiseControlActive 
        { 
            get { return _electricVehicleController.speedControl.cruiseControl; }
            protected set {_electricVehicleController.speedControl.cruiseControl = value;}
        }

        public override bool IsSpeedLimiterActive
        {
            get { return _electricVehicleController.speedControl.speedLimiter; }
            protected set { _electricVehicleController.speedControl.speedLimiter = value; }
        }

        public override float SpeedLimit
        {
            get { return _electricVehicleController.speedControl.speedLimit; }
            protected set { _electricVehicleController.speedControl.speedLimit = value; }
        }

        public override float CruiseSpeed
        {
            get { return _electricVehicleController.speedControl.cruiseSpeed; }
            protected set { _electricVehicleController.speedControl.cruiseSpeed = value; }
        }

        public override void InjectDependencies(IContainer container)
        {
            var vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
            // A vehicle base of any other controller type makes this cast throw.
            _electricVehicleController = (VPElectricVehicleController)vehicleBase;
            _electricVehicleController.speedControl.minSpeedForCC = MIN_VALID_SPEED;
            // These defaults must be captured before SetModeAndStatus, which restores them
            // whenever the device is inactive.
            speedLimiterActiveByDefault = _electricVehicleController.speedControl.speedLimiter;
            speedLimitByDefault = _electricVehicleController.speedControl.speedLimit;
            SetModeAndStatus(Mode.None, Status.Deactive);
            // If the controller had no limiter of its own, the limit starts at 0.
            SpeedLimit = speedLimiterActiveByDefault ? speedLimitByDefault : 0;
            CruiseSpeed = 0;
            // The lambda lets the analyser read the latest value of the flag each time it updates.
            movingFasterThanSpeedLimitAnalysis = new FilteredSignalEdge(() => { return IsTriyingMoveFasterThanSpeedLimit; }, 0.1f, 2);
        }

        protected override void Update()
        {
            //  Deactivate when engine is off.
            var isEngineOff = !Utils.IsEngineWorking(_electricVehicleController);
            // Checks the mode so Deactive runs once when the engine stops, not on every frame.
            if (isEngineOff && CurrentMode != Mode.None)
            {
                Deactive();
            }

            CheckPreselectedTimeOut();
        }

        public override void ActiveAndSetCurrentSpeedAsSpeedLimit()
        {
            ActiveAndSetSpeedLimit(Utils.SpeedInMeterPerSecond(_electricVehicleController));
        }

        public override void ActiveAndSetCurrentSpeedAsCruiseSpeed()
        {
            ActiveAndSetCruiseSpeed(Utils.SpeedInMeterPerSecond(_electricVehicleController));
        }

        protected override void SetModeAndStatus(Mode newMode, Status newStatus)
        {
            // Change flags are taken before the overwrite, so events fire only on a real change
            // and their handlers see the new state.
            var isNewMode = CurrentMode != newMode;
            var isNewStatus = CurrentStatus != newStatus;
            CurrentMode = newMode;
            CurrentStatus = newStatus;
            if (isNewMode && OnModeChanged != null)
            {
                OnModeChanged();
            }
            if (isNewStatus && OnStatusChanged != null)
            {
                OnStatusChanged();
            }

            // The timestamp is kept only while Preselected and reset to 0 in any other status.
            preselectedTimeStamp = (CurrentStatus == Status.Preselected) ? UnityEngine.Time.timeSinceLevelLoad : 0;

            // Preselected counts as inactive. The controller's default limiter comes back, cruise
            // turns off, and the default limit is restored if that limiter is on. CruiseSpeed is
            // left as it is.
            if (CurrentMode == Mode.None || CurrentStatus == Status.Deactive || CurrentStatus == Status.Preselected)
            {
                _electricVehicleController.speedControl.speedLimiter = speedLimiterActiveByDefault;
                _electricVehicleController.speedControl.cruiseControl = false;
                if (speedLimiterActiveByDefault)
                {
                    SpeedLimit = speedLimitByDefault;
                }
            }
            else if (CurrentStatus == Status.Active && CurrentMode == Mode.SpeedLimiter)
            {
                // The limiter uses whatever SpeedLimit currently holds.
                _electricVehicleController.speedControl.speedLimiter = true;
                _electricVehicleController.speedControl.cruiseControl = false;
            }
            else if (CurrentStatus == Status.Active && CurrentMode == Mode.CruiseControl)
            {
                // In cruise mode the default limiter stays in force alongside cruise control.
                _electricVehicleController.speedControl.speedLimiter = speedLimiterActiveByDefault;
                _electricVehicleController.speedControl.cruiseControl = true;
                if (speedLimiterActiveByDefault)
                {
                    SpeedLimit = speedLimitByDefault;
                }
            }
        }

        protected override void CheckMovingFasterThanSpeedLimit(float throttlePedal)
        {
            // delta is positive while below the limit. The warning condition holds near or above
            // the limit while the throttle is at or past the warning threshold.
            var delta = SpeedLimit - _electricVehicleController.speed;
            IsTriyingMoveFasterThanSpeedLimit = IsActive
                                                && CurrentMode == Mode.SpeedLimiter
                                                && throttlePedal >= SPEED_LIMIT_WARNING_THROTTLE
                                                && delta <= SPEED_LIMIT_WARNING_DIFF;
            // The analyser updates on every call, even when the flag is false, so it can see
            // falling edges.
            movingFasterThanSpeedLimitAnalysis.Update();
            if (movingFasterThanSpeedLimitAnalysis.HighPulse && OnTryingMoveFasterThanSpeedLimit != null)
            {
                OnTryingMoveFasterThanSpeedLimit();
            }
        }
    }
}
