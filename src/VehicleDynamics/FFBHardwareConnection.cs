/*
 * Drives force-feedback hardware (steering torque, motion platform and rumble) from the main
 * vehicle's sensor values every frame. The abstract base gets its services through Zenject
 * injection. It waits for the vehicle-ready callback, fetches the sensor controller, and then
 * calls the subclass Init. From then on, Update forwards to UpdateHardwareFeedback only while
 * IsReady holds, and scene finalization clears readiness and calls Finish. Both concrete classes
 * follow the same sequence: Init subscribes to the orchestrator's load-complete event, and that
 * handler hooks respawn and breakdown events and starts the output. Their IsReady latches true
 * only once loading, both services and the suspension are ready.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;
using Zenject;
using TellaDor.Services;

namespace VehicleDynamics
{
    public abstract class BaseForcefeedbackHardwareConnection : MonoBehaviour, IFinalizeInScene
    {
        /// <summary>
        /// Read by ForcefeedbackHardwareConnection.UpdateRotation, which negates the matching axis:
        /// x for pitch, y for yaw, z for roll.
        /// </summary>
        public bool InvertPitch;
        public bool InvertRoll;
        public bool InvertYaw;

        protected IVehicleService vehicleService;
        protected IOutputService hardwareConnection;
        protected IOrchestrator orchestrator;

        /// <summary>
        /// Fetched from the main vehicle in OnVehicleReady and null until then, so per-frame code
        /// must not read it before that callback.
        /// </summary>
        protected ISensorController mainVehicleSensorController;
        
        /// <summary>
        /// Gates Update; subclasses either set it directly or latch it inside their IsReady
        /// override, and FinalizeInScene clears it.
        /// </summary>
        protected bool isReady;

        public abstract void UpdateHardwareFeedback();
        public abstract void Init();
        public abstract void Finish();
        
        /// <summary>
        /// Zenject calls this once with the bound services; it registers for the vehicle-ready
        /// callback and for scene finalization, which together start and stop the feedback.
        /// </summary>
        [Inject]
        void Inject(IVehicleService vehicleService, IOutputService hardwareConnection, IOrchestrator orchestrator)
        {
            this.vehicleService = vehicleService;
            this.hardwareConnection = hardwareConnection;
            this.orchestrator = orchestrator;
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeFinalizeInScene(this);
        }
        
        protected virtual void OnVehicleReady()
        {
            // Fetched before Init so any subclass code that runs from Init onward can use it.
            mainVehicleSensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            Init();
        }
        
        void Update()
        {
            // Unity calls Update every frame from the start, so nothing is sent to the hardware
            // until IsReady reports true.
            if (!IsReady())
            {
                return;
            }
            UpdateHardwareFeedback();
        }
        
        protected virtual bool IsReady()
        {
            return isReady;
        }

        public void FinalizeInScene()
        {
            // Cleared before Finish so Update stops sending feedback from this point on, until
            // something sets the flag again.
            isReady = false;
            Finish();
        }
    }

    public class ElectricForkliftFFBHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        /// <summary>
        /// Compared against SpeedNormalized in UpdatePlatformVibration; at or below this value the
        /// vibration sent is zero.
        /// </summary>
        [Tooltip("Porcentaje de la velocidad normalizada a partir del cual se envía vibracion a la plataforma")]
        [Range(0, 1)] public float RollingSpeedPercent = 0.25f;
        
        private IBreakdownController mainVehicleBreakdownController;
        
        /// <summary>
        /// Set by OnLoadComplete and cleared by Finish; it is the first term checked in IsReady.
        /// </summary>
        private bool isLoadCompleted = false;
        
        public override void Init()
        {
            mainVehicleBreakdownController = vehicleService.MainVehicle.BreakdownController;
            // The rest of the wiring waits for the orchestrator's load-complete event instead of
            // running here.
            orchestrator.OnLoadComplete += OnLoadComplete;
        }

        void StartFeelingOutput()
        {
            hardwareConnection.StartFeelingOutput();
            hardwareConnection.SetDefaultFeeling();
            hardwareConnection.PlatformToInitialPosition();
        }
        
        public override void UpdateHardwareFeedback()
        {
            // Runs every frame once IsReady is true, sending torque, acceleration, vibration and
            // rotation in turn.
            UpdateSelfAlignmentWheel();
            UpdatePlatformInertia();
            UpdatePlatformVibration();
            UpdateRotation();
        }

        void UpdateSelfAlignmentWheel()
        {
            // The absolute value drops the torque's direction; a sensor value of -0.4 is sent as
            // 0.4.
            float torque = Mathf.Abs(mainVehicleSensorController.SelfAlignmentTorqueNormalized);
            hardwareConnection.UpdateSelfAligningTorque(torque);
        }
        
        void UpdatePlatformInertia()
        {
            Vector3 localAcceleration = mainVehicleSensorController.LocalAccelerationForPlatform;
            hardwareConnection.SetPlatformAcceleration(localAcceleration);
        }

        void UpdatePlatformVibration()
        {
            float speedNormalized = mainVehicleSensorController.SpeedNormalized;
            // Only speeds above the threshold pass: with the default 0.25, a normalized speed of
            // 0.2 sends 0 and 0.6 sends 0.6.
            hardwareConnection.RumbleOnIgnitionSituation(speedNormalized > RollingSpeedPercent ? speedNormalized : 0f);
        }
        
        void UpdateRotation()
        {
            Vector3 rotation = mainVehicleSensorController.RotationNormalized;
            hardwareConnection.SetPlatformRotation(rotation);
        }

        void OnLoadComplete()
        {
            // Subscribed here rather than in Init, so respawn and breakdown handlers act only
            // after loading completes.
            vehicleService.OnCompletedSpawn += OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled += OnBreakdownToggled;
            isLoadCompleted = true;
            StartFeelingOutput();
            // Called directly so the first spawn gets the same readiness reset and output reset as
            // every later respawn.
            OnCompletedVehicleRespawn();
        }
        
        void OnBreakdownToggled(Breakdown.Breakdown breakdown)
        {
            // Only clutch and steering breakdowns reach the hardware, and the lock follows
            // IsBrokenDown, so false is passed when the breakdown is cleared; other ids are
            // ignored.
            switch (breakdown.Id)
            {
                case Id.ClutchBroken:
                    hardwareConnection.LockGearbox(breakdown.IsBrokenDown);
                    break;
                
                case Id.SteeringBroken:
                    hardwareConnection.LockSteering(breakdown.IsBrokenDown);
                    break;
            }
        }
        
        void OnCompletedVehicleRespawn()
        {
            // Dropping readiness makes IsReady re-check every condition, including suspension
            // stability, before feedback resumes after a respawn.
            isReady = false;
            ResetForceFeedback();
        }
        
        protected override bool IsReady()
        {
            // Latches: while false, the conditions are re-checked every frame; once true, they are
            // not evaluated again until a respawn or Finish resets the flag. isLoadCompleted comes
            // first, so the sensor controller is not read before loading completes.
            if (!isReady)
            {
                isReady = isLoadCompleted
                    && vehicleService.IsServiceReady
                    && hardwareConnection.IsServiceReady
                    && mainVehicleSensorController.IsSuspensionStable;
            }
            return isReady;
        }

        public void ResetForceFeedback()
        {
            hardwareConnection.SetPlatformRotation(Vector3.zero);
            hardwareConnection.StopRumbling();
        }
        
        public override void Finish()
        {
            // Unsubscribes everything that Init and OnLoadComplete subscribed, then resets the
            // outputs and clears both flags so a later Init and load can start over.
            orchestrator.OnLoadComplete -= OnLoadComplete;
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled -= OnBreakdownToggled;
            ResetForceFeedback();
            isLoadCompleted = false;
            isReady = false;
        }
        
        
        //Hacky functions

        public void RumbleOnRoughTerrain(float intensty)
        {
            // These public methods forward their arguments unchanged to the output service, so
            // other code can drive these outputs outside the per-frame update.
            hardwareConnection.RumbleOnRoughTerrain(intensty);
        }
        public void SetWheelVibration(float intensity)
        {
            hardwareConnection.SetWheelVibration(intensity);
        }
        public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
        {
            hardwareConnection.UpdateFBBDynamic(speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
        }
        public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
        {
            hardwareConnection.UpdateFBBWheel(leftPressure, rightPressure, wheelType);
        }
        public void UpdateRoad(float friction, float rugosity)
        {
            hardwareConnection.UpdateRoad(friction, rugosity);
        }
        public void SetDefaultFeeling()
        {
            hardwareConnection.SetDefaultFeeling();
        }
        
    }

    [PublicAPI]
    public class ForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the old field name. Ground vibration above
        /// this value is sent as rough-terrain rumble; otherwise engine vibration is sent as
        /// smooth-terrain rumble.
        /// </summary>
        [FormerlySerializedAs("groundRumbleMinBoundary")] [Range(0,1)] public float groundVibrationMinBoundary = 0.3f;
        
        private Vector3 _rotationOverwritten = Vector3.zero;
        
        private IBreakdownController mainVehicleBreakdownController;
        
        private bool isLoadCompleted = false;
        
        public override void Init()
        {
            mainVehicleBreakdownController = vehicleService.MainVehicle.BreakdownController;
            orchestrator.OnLoadComplete += OnLoadComplete;
        }

        void StartFeelingOutput()
        {
            hardwareConnection.StartFeelingOutput();
            hardwareConnection.SetDefaultFeeling();
            hardwareConnection.PlatformToInitialPosition();
        }
        
        public override void UpdateHardwareFeedback()
        {
            // Same sequence as the forklift class, plus brake pedal vibration.
            UpdateSelfAlignmentWheel();
            UpdatePlatformInertia();
            UpdatePlatformVibration();
            UpdateRotation();
            UpdatePedalsVibration();
        }

        void UpdateSelfAlignmentWheel()
        {
            float speedInKmPerHour = mainVehicleSensorController.SpeedInKmPerHour;
            
            // Torque grows with speed: 0 to 200 km/h is mapped onto 0 to 1 by MathUtils.Scale, and
            // 200 km/h or more is fixed at 1.
            float selfAlignmentSpringModifierNormalized = speedInKmPerHour >= 200f
                ? 1f
                : MathUtils.Scale(speedInKmPerHour, 0, 200f, 0f, 1f);
            
            hardwareConnection.UpdateSelfAligningTorque(selfAlignmentSpringModifierNormalized);
        
        }
        
        void UpdatePlatformInertia()
        {
            Vector3 localAcceleration = mainVehicleSensorController.LocalAccelerationForPlatform;
            hardwareConnection.SetPlatformAcceleration(localAcceleration);
        }

        void UpdatePlatformVibration()
        {
            float groundVibrationNormalized = mainVehicleSensorController.GroundVibrationNormalized;
            float engineVibratonNormalized = mainVehicleSensorController.EngineVibrationNormalized;
            // The comparison is strict. With the default 0.3, a ground vibration of 0.5 sends
            // rough rumble at 0.5 and returns, while 0.3 or less sends the engine vibration as
            // smooth rumble instead. Only one rumble call is made per frame.
            if (groundVibrationNormalized > groundVibrationMinBoundary)
            {
                hardwareConnection.RumbleOnRoughTerrain(groundVibrationNormalized);
                return;
            }
            
            hardwareConnection.RumbleOnSmoothTerrain(engineVibratonNormalized);

        }
        
        void UpdateRotation()
        {
            // Each axis is negated when its Invert flag is set; with only InvertRoll on, a
            // rotation of (0.2, 0.1, 0.5) is sent as (0.2, 0.1, -0.5).
            _rotationOverwritten.Set(
                mainVehicleSensorController.RotationNormalized.x * (InvertPitch?-1:1),
                mainVehicleSensorController.RotationNormalized.y * (InvertYaw?-1:1),
                mainVehicleSensorController.RotationNormalized.z * (InvertRoll?-1:1)
            );
            hardwareConnection.SetPlatformRotation(_rotationOverwritten);
        }

        void UpdatePedalsVibration()
        {
            float absVibration = mainVehicleSensorController.AbsVibrationNormalized;
            
            hardwareConnection.RumbleBrakePedal(absVibration);
        }
        
        void OnLoadComplete()
        {
            vehicleService.OnCompletedSpawn += OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled += OnBreakdownToggled;
            isLoadCompleted = true;
            StartFeelingOutput();
            OnCompletedVehicleRespawn();
        }
        
        void OnBreakdownToggled(Breakdown.Breakdown breakdown)
        {
            if (breakdown.Id == Id.ClutchBroken)
            {
                hardwareConnection.LockGearbox(breakdown.IsBrokenDown);
            }
            if (breakdown.Id == Id.SteeringBroken)
            {
                hardwareConnection.LockSteering(breakdown.IsBrokenDown);
            }
        }
        
        void OnCompletedVehicleRespawn()
        {
            isReady = false;
            ResetForceFeedback();
        }
        
        protected override bool IsReady()
        {
            if (!isReady)
            {
                // The same latch as in the forklift class: it is re-evaluated only while false,
                // and the sensor controller is read only after loading completes.
                isReady = isLoadCompleted
                    && vehicleService.IsServiceReady
                    && hardwareConnection.IsServiceReady
                    && mainVehicleSensorController.IsSuspensionStable;
            }
            return isReady;
        }

        public void ResetForceFeedback()
        {
            hardwareConnection.SetPlatformRotation(Vector3.zero);
            // Unlike the forklift reset, acceleration is zeroed here as well.
            hardwareConnection.SetPlatformAcceleration(Vector3.zero);
            hardwareConnection.StopRumbling();
        }
        
        public override void Finish()
        {
            orchestrator.OnLoadComplete -= OnLoadComplete;
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled -= OnBreakdownToggled;
            isLoadCompleted = false;
            isReady = false;
            // The flags are cleared before the reset, and the default feeling is applied last.
            ResetForceFeedback();
            SetDefaultFeeling();
        }
        
        
        //Hacky functions

        public void RumbleOnRoughTerrain(float intensty)
        {
            hardwareConnection.RumbleOnRoughTerrain(intensty);
        }
        public void SetWheelVibration(float intensity)
        {
            hardwareConnection.SetWheelVibration(intensity);
        }
        public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
        {
            hardwareConnection.UpdateFBBDynamic(speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
        }
        public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
        {
            hardwareConnection.UpdateFBBWheel(leftPressure, rightPressure, wheelType);
        }
        public void UpdateRoad(float friction, float rugosity)
        {
            hardwareConnection.UpdateRoad(friction, rugosity);
        }
        public void SetDefaultFeeling()
        {
            hardwareConnection.SetDefaultFeeling();
        }
        
    }
}
