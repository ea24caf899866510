/*
 * Builds a motor vehicle from a MotorVehicleFactory and applies its settings. Initialize stores
 * the factory's settings and id, then calls Initialize and InstantiateInBehaviours. Instantiate
 * creates the physics first, hangs cargo, fuel tank, perception, model, windshield and camera
 * pivot on the physics root, then adds gadgets. Later steps read what earlier ones created: the
 * camera pivot looks at the model, and the braking area needs perception and dynamics. Subclasses
 * replace the virtual cargo, gadget, camera-pivot and transmission steps.
 */
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using System;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using VPGearbox = VehiclePhysics.Gearbox;
using Perception;
using VehiclePhysics;
using Assets.tellador.platform.VehicleDynamics.Scripts.User_Vehicle_Behaviours;

namespace TellaDor.Vehicles
{
    public class UserVehicleMotor : BaseUserVehicle
    {
        /// <summary>
        /// Set in Setup and used by every Instantiate step; subclasses also use it for gadget
        /// prefabs.
        /// </summary>
        protected MotorVehicleFactory motorVehicleFactory;
        WindshieldManager windshield;
        private PlateController plate;
        private BrakeAllWheelsOnParkingMode brakeAllWheelsOnParkingMode;
        ColorMaskHandler colorMask;

        #region Instantiation

        public override void Initialize(Transform t, VehicleFactory.VehicleFactory myFactory,
            BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory,
            BaseUserVehicle motorVehicle)
        {
            // The cast throws if the factory is not a MotorVehicleFactory. Setup runs first so
            // that settings and id are in place before initialization.
            Setup(t, (MotorVehicleFactory)myFactory);
            Initialize();
            InstantiateInBehaviours(t, myFactory, frontUserVehicle, frontFactory);
        }
        private void Setup(Transform p, MotorVehicleFactory motorVehicleFactory)
        {
            this.motorVehicleFactory = motorVehicleFactory;
            parent = p;
            parsedSettings = motorVehicleFactory.ParsedSettings;
            serializedSettings = motorVehicleFactory.SerializedSettings;
            Id = motorVehicleFactory.Id;

            SetVehicleFactory(motorVehicleFactory);
        }
        protected override void Instantiate()
        {
            InstantiateMotorVehicle();
            InstantiateGadgets(vehiclePhysics.transform);
        }
        private void InstantiateMotorVehicle()
        {
            // Physics is created before anything else because every later step parents to
            // vehiclePhysics.transform. SetActive(false) at the end leaves the new vehicle
            // inactive.
            SetRootAndCacheComponents(parent);

            InstantiatePhysics(this.transform);
            InstantiateCargo(vehiclePhysics.transform);
            InstantiateFuelTank(vehiclePhysics.transform);
            InstantiatePerception(vehiclePhysics.transform);
            // The model must exist before InstantiateCameraPivot, which reads a
            // CameraParentDescriptor from it.
            InstantiateModel(vehiclePhysics.transform);
            InstantiateWindshield(vehiclePhysics.transform);
            InstantiateCameraPivot(vehiclePhysics.transform);
            InitForceBehaviorOfTheBrakingArea(this.transform);

            SetActive(false);
        }
        /// <summary>
        /// Looks up BrakingAreaForce on this object and, if one is present, hands it perception and
        /// dynamics. For that reason it runs after InstantiatePerception.
        /// </summary>
        private void InitForceBehaviorOfTheBrakingArea(Transform p)
        {
            BrakingAreaForce brakingAreaForce =
                       transform.GetComponent<BrakingAreaForce>();
            if (brakingAreaForce.IsNotNull())
                brakingAreaForce.Init(perceptionController, dynamics);
        }
        protected virtual void InstantiateCargo(Transform p)
        {
            // Cargo is created only when the serialized settings ask for it. UserVehicleMachinery
            // passes a tool joint here instead of the physics root.
            if (serializedSettings.CargoSettings.hasCargo)
            {
                VehicleDynamics.CargoManager cargoManager = motorVehicleFactory.InstantiateCargo();
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, cargoManager.transform);
            }
        }
        private void InstantiateFuelTank(Transform p)
        {
            VehicleDynamics.BaseFuelTank fuelTank = motorVehicleFactory.InstantiateFuelTank();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, fuelTank.transform);
        }
        private void InstantiatePerception(Transform p)
        {
            global::Perception.VehiclePerceptionController perceptionController =
                motorVehicleFactory.InstantiatePerception();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p,
                perceptionController.transform);
            // Stored on the inherited field so that SetEmbeddedSystems and the braking area can
            // reach it.
            this.perceptionController = perceptionController;
        }
        private void InstantiateWindshield(Transform p)
        {
            windshield = motorVehicleFactory.InstantiateWindshield();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, windshield.transform);
            AddInteriorComponent(typeof(IWindshield), windshield);
        }
        protected virtual void InstantiateCameraPivot(Transform p)
        {
            // If the model provides a CameraParentDescriptor, the pivot goes under its
            // CameraPivotParent; otherwise it goes on the given transform.
            CameraPivotDescritor pivot = motorVehicleFactory.InstantiateCameraPivot();
            CameraParentDescriptor cameraParent = model3D.GetComponent<CameraParentDescriptor>();
            if (cameraParent != null)
            {
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                  cameraParent.CameraPivotParent, pivot.transform);
            }
            else
            {
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                  p, pivot.transform);
            }
        }
        /// <summary>
        /// Empty here; machinery subclasses place tool prefabs in this step.
        /// </summary>
        protected virtual void InstantiateGadgets(Transform p)
        {

        }
        protected override void InitUserVehicleBehaviours()
        {
            plate = new PlateController(model3D);
            plate.Create();
            colorMask = new ColorMaskHandler(model3D);
            colorMask.Create();

            windshield.Init(Model3D);

            ResolvePropulsion();
            ResolveOtherDescriptors();

            // The parking-mode brake behaviour is added only for vehicles whose dynamics expose a
            // gearbox.
            if (dynamics.GetInteriorComponent<IGearbox>().IsNotNull())
            {
                brakeAllWheelsOnParkingMode = new BrakeAllWheelsOnParkingMode(dynamics, null);
                AddUserVehicleBehaviour(brakeAllWheelsOnParkingMode);
            }
            ResolveRamp();
        }
        protected override void ApplyParsedSettings()
        {
            SetSkin();
            SetTransmission();
            // Only a manual gearbox may stall; automatic and any other type cannot.
            bool canStall = parsedSettings.gearboxType == VPGearbox.Type.Manual;

            dynamics.GetInteriorComponent<IEngine>().CanStall = canStall;

            if (serializedSettings.CargoSettings.hasCargo)
            {
                SetLoad();
            }

            SetAids(true, true, true);

            SetEmbeddedSystems();
        }
        protected virtual void SetTransmission()
        {
            // The cast throws unless vehiclePhysics is a VPVehicleController. Gearbox types other
            // than automatic and manual only get the type written.
            VehiclePhysics.VPVehicleController controller = (VehiclePhysics.VPVehicleController)vehiclePhysics;
            controller.gearbox.type = parsedSettings.gearboxType;
            if (controller.gearbox.type == VPGearbox.Type.Automatic)
            {
                // Automatic vehicles get a limited torque-converter clutch and a 0.8 idle throttle
                // cap. Manual ones lock the clutch ratio and turn off automatic shifting.
                controller.clutch.type = VehiclePhysics.Engine.ClutchType.TorqueConverterLimited;
                controller.data.Set(0, 6, 1);
                controller.engine.maxIdleThrottle = 0.8f;
            }
            else if (controller.gearbox.type == VPGearbox.Type.Manual)
            {
                controller.clutch.type = VehiclePhysics.Engine.ClutchType.LockRatio;
                controller.gearbox.autoShift = false;
            }
        }
        private void SetEmbeddedSystems()
        {
            // Copies each parsed feature flag onto its interior device and onto the perception
            // sensors.
            var speedControlDevice = dynamics.GetInteriorComponent<ISpeedControlDevice>();
            speedControlDevice.SetCruiseControlEnabled(parsedSettings.cruiseControl);
            speedControlDevice.SetSpeedLimiterEnabled(parsedSettings.speedLimiter);
            dynamics.GetInteriorComponent<IBrakeAssistantDevice>().Init(parsedSettings.brakeAssistant);
            dynamics.GetInteriorComponent<IInclinometer>().ApplyParsedSettings(parsedSettings.inclinometer);
            perceptionController.IsBlindSpotSensorEnabled = parsedSettings.blindSpotSensor;
            perceptionController.IsParkingSensorEnabled = parsedSettings.parkingSensor;
        }
        void ResolveRamp()
        {
            IRampControl rampControl = dynamics.GetInteriorComponent<IRampControl>();
            RampDescriptor rampComponent = model3D.GetComponent<RampDescriptor>();
            // Ramp animation is added only when both the dynamics ramp control and the model's
            // RampDescriptor exist.
            if (rampControl != null && rampComponent != null)
            {
                AddUserVehicleBehaviour(new RampAnimatorHandler(rampControl, rampComponent));
            }
        }
        #endregion

        public override void DisablePhysics()
        {
            base.DisablePhysics();
            vehiclePhysics.data.Set(0, 9, -1);
        }
        /// <summary>
        /// Disposes only the windshield and does not call the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            windshield.Dispose();
        }
    }
}
