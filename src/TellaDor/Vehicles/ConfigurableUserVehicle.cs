/*
 * Specialises the user vehicle for MotorVehicleFactory, adding a fuel tank, perception controller,
 * camera pivot and windshield under the physics transform during instantiation. In the second
 * initialisation phase it wires propulsion and the windshield to the 3D model, then applies parsed
 * transmission, inclinometer and aid settings.
 */
using Perception;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.ComponentBasedModel;
using VehicleFactory;
using VehiclePhysics;
using Engine = VehiclePhysics.Engine;
using Gearbox = VehiclePhysics.Gearbox;

namespace TellaDor.Vehicles {
    [RequireComponent(typeof(ConfigurableVehicle))]
    public class ConfigurableUserVehicle : BaseUserVehicle {
        protected MotorVehicleFactory motorVehicleFactory;
        private WindshieldManager windshield;

        /// <summary>
        /// The factory is cast to MotorVehicleFactory, so any other factory type throws
        /// InvalidCastException. The cast also selects the private Setup overload below, which
        /// stores motorVehicleFactory for the Instantiate steps.
        /// </summary>
        public override void Initialize(Transform transform, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory, BaseUserVehicle motorVehicle) {
            Setup(transform, (MotorVehicleFactory) myFactory);
            Initialize();
            InstantiateInBehaviours(transform, myFactory, frontUserVehicle, frontFactory);
        }
        /// <summary>
        /// Every extra part is placed under the physics transform after physics exists. The model
        /// is created before the windshield, which InitUserVehicleBehaviours later initialises with
        /// that model.
        /// </summary>
        protected override void Instantiate() {
            SetRootAndCacheComponents(parent);
            InstantiatePhysics(transform);
            InstantiateFuelTank(vehiclePhysics.transform);
            InstantiatePerception(vehiclePhysics.transform);
            InstantiateModel(vehiclePhysics.transform);
            InstantiateCameraPivot(vehiclePhysics.transform);
            InstantiateWindshield(vehiclePhysics.transform);
            SetActive(false);
        }

        private void Setup(Transform p, MotorVehicleFactory motorVehicleFactory) {
            this.motorVehicleFactory = motorVehicleFactory;
            parent = p;
            parsedSettings = motorVehicleFactory.ParsedSettings;
            serializedSettings = motorVehicleFactory.SerializedSettings;
            Id = motorVehicleFactory.Id;
            SetVehicleFactory(motorVehicleFactory);
        }

        protected override void ApplyParsedSettings() {
            SetTransmission();
            dynamics.GetInteriorComponent<IInclinometer>().ApplyParsedSettings(parsedSettings.inclinometer);
            dynamics.GetInteriorComponent<IAids>().ApplyParsedSettings(parsedSettings);
        }

        protected override void InitUserVehicleBehaviours() {
            ResolvePropulsion();
            windshield.Init(Model3D);
        }

        /// <summary>
        /// Treats vehiclePhysics as a VPVehicleController. Automatic gearboxes get a
        /// torque-converter clutch, a data setting and an idle-throttle cap. Manual gearboxes get a
        /// lock-ratio clutch with automatic shifting off. Any other type keeps the clutch as it
        /// was.
        /// </summary>
        protected void SetTransmission() {
            var configurableController = (VPVehicleController) vehiclePhysics;
            configurableController.gearbox.type = parsedSettings.gearboxType;
            if (configurableController.gearbox.type == Gearbox.Type.Automatic) {
                configurableController.clutch.type = Engine.ClutchType.TorqueConverterLimited;
                configurableController.data.Set(0, 6, 1);
                configurableController.engine.maxIdleThrottle = 0.8f;
            } else {
                if (configurableController.gearbox.type == Gearbox.Type.Manual) {
                    configurableController.clutch.type = Engine.ClutchType.LockRatio;
                    configurableController.gearbox.autoShift = false;
                }
            }
        }

        private void InstantiateFuelTank(Transform p) {
            BaseFuelTank fuelTank = motorVehicleFactory.InstantiateFuelTank();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, fuelTank.transform);
        }

        private void InstantiatePerception(Transform p) {
            VehiclePerceptionController vehiclePerception = motorVehicleFactory.InstantiatePerception();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, vehiclePerception.transform);
            // Stored so the inherited PerceptionController property returns it.
            perceptionController = vehiclePerception;
        }

        protected virtual void InstantiateCameraPivot(Transform p) {
            CameraPivotDescritor cameraPivotDescritor = motorVehicleFactory.InstantiateCameraPivot();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, cameraPivotDescritor.transform);
        }

        private void InstantiateWindshield(Transform p) {
            windshield = motorVehicleFactory.InstantiateWindshield();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, windshield.transform);
            // Registered under IWindshield so GetComponentInVehicle<IWindshield>() returns it from
            // the cache without a search.
            AddInteriorComponent(typeof(IWindshield), windshield);
        }

        public override void Dispose() {
            windshield.Dispose();
        }
    }
}
