/*
 * Builds a two-wheeled vehicle from a MotorVehicleFactory with a smaller setup than the motor
 * vehicle: physics, fuel tank, model, camera pivot and perception, with no cargo, windshield or
 * gadgets. The camera pivot is parented to the model, so the model is created first.
 * InstantiateModel resolves the model's descriptors as soon as it is placed. ApplyParsedSettings
 * sets the aids and turns the blind-spot and parking sensors off, whatever the parsed settings
 * say.
 */
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using VPGearbox = VehiclePhysics.Gearbox;
using Perception;
using Assets.tellador.platform.VehicleDynamics.Scripts.User_Vehicle_Behaviours;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Unity keeps a TwoWheelsVehicle on the same object as this component.
    /// </summary>
    [RequireComponent(typeof(TwoWheelsVehicle))]
    public class UserVehicleMotorcycle : BaseUserVehicle
    {
        ColorMaskHandler colorMask;
        protected MotorVehicleFactory motorVehicleFactory;
        private PlateController plate;

        #region Instantiation
        public override void Initialize(Transform t, VehicleFactory.VehicleFactory myFactory,
            BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory,
            BaseUserVehicle motorVehicle)
        {
            // The cast throws if the factory is not a MotorVehicleFactory. Setup stores settings
            // and id before initialization runs.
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
            InstantiateMotorcycle();
        }
        private void InstantiateMotorcycle()
        {
            // Unlike the motor vehicle, the camera pivot hangs on the model rather than the
            // physics root, and perception is created last.
            SetRootAndCacheComponents(parent);

            InstantiatePhysics(this.transform);
            InstantiateFuelTank(vehiclePhysics.transform);
            InstantiateModel(vehiclePhysics.transform);
            InstantiateCameraPivot(model3D.transform);
            InstantiatePerception(vehiclePhysics.transform);

            SetActive(false);
        }
        private void InstantiateFuelTank(Transform p)
        {
            VehicleDynamics.BaseFuelTank fuelTank = motorVehicleFactory.InstantiateFuelTank();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, fuelTank.transform);
        }
        protected override void InstantiateModel(Transform p)
        {
            model3D = motorVehicleFactory.InstantiateGraphics();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, model3D.transform);
            // Descriptors are resolved right after the model is placed, so
            // InitUserVehicleBehaviours does not repeat this step.
            ResolveOtherDescriptors();
        }
        private void InstantiateCameraPivot(Transform p)
        {
            CameraPivotDescritor pivot = motorVehicleFactory.InstantiateCameraPivot();
            PivotTypeIsUsed pivotType =
                pivot.GetComponentInChildren<Pivot>().GetPivotTypeInfo(PIVOT_TYPE.DRIVING);
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, pivot.transform);
            pivot.transform.localPosition = pivotType.PositionOffset;
        }
        private void InstantiatePerception(Transform p)
        {
            global::Perception.VehiclePerceptionController perceptionController =
                  motorVehicleFactory.InstantiatePerception();

            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p,
                perceptionController.transform);
            this.perceptionController = perceptionController;
        }
        /// <summary>
        /// Only the plate and colour mask are set up; no windshield, parking brake or ramp
        /// behaviours are added.
        /// </summary>
        protected override void InitUserVehicleBehaviours()
        {
            plate = new PlateController(model3D);
            plate.Create();
            colorMask = new ColorMaskHandler(model3D);
            colorMask.Create();
        }
        private void SetEmbeddedSystems()
        {
            // Both sensors are switched off regardless of the parsed settings.
            perceptionController.IsBlindSpotSensorEnabled = false;
            perceptionController.IsParkingSensorEnabled = false;
        }
        protected override void ApplyParsedSettings()
        {
            // Passes true, true, false, while the motor version passes true for all three.
            SetAids(true, true, false);

            SetEmbeddedSystems();
        }
        #endregion
        /// <summary>
        /// Writes the same data entry as the motor version after the base disable.
        /// </summary>
        public override void DisablePhysics()
        {
            base.DisablePhysics();
            vehiclePhysics.data.Set(0, 9, -1);
        }
    }
}
