/*
 * A rigid-frame hauler variant whose vehicle initialisation replaces the hauler's instead of
 * extending it. The base method is not called, so the hauler's registrations are repeated here
 * with IxberiaBrakes in place of the standard hauler brakes, plus a drag-force component. Physics
 * initialisation is inherited unchanged.
 */
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;
using VehicleDynamics.Sensor;

namespace VehicleDynamics {
    public class IxberiaVehicle : RigidFrameHaulerVehicle {

        /*
         * Método que se encarga de incializar las dependencias del vehículo.
         */
        protected override void InitVehicleDependencyComponents()
        {
            // Without includeInactive, a drag-force component on an inactive child is not found,
            // unlike the other lookups in this method.
            dragForce = GetComponentInChildren<VehicleDragForce>();
            AddInteriorComponent(typeof(IDragForce), dragForce);
            InjectVehicle(dragForce, true);

            if (this.cargoManager != null)
            {
                this.suspensionModifier.Setup(this.VehicleBase, this.cargoManager);
            }

            var ignitionController = new MultiBlockableIgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            AddInteriorComponent(typeof(IIgnitionControllerWithBlocker), ignitionController);
            InjectVehicle(ignitionController);

            // The inherited gearbox is injected from the physics store before it is registered and
            // injected with the vehicle store, in the same order as in the hauler.
            InjectVehiclePhysics(this.gearboxController);
            AddInteriorComponent(typeof(IGearbox), this.gearboxController);
            AddToInternalDependencies(this.gearboxController);
            InjectVehicle(this.gearboxController);

            // IxberiaBrakes is registered under IRigidFrameHaulerBrakes, so consumers of the
            // hauler brakes get this type.
            var rigidFrameHaulerBrakes = new IxberiaBrakes();
            AddInteriorComponent(typeof(IRigidFrameHaulerBrakes), rigidFrameHaulerBrakes);
            InjectVehicle(rigidFrameHaulerBrakes);
            InjectVehiclePhysics(rigidFrameHaulerBrakes);

            // Stored in the inherited protected field, which the hauler's per-frame code reads;
            // the same holds for safetySpeedlimiter below.
            this.autoSpeedMode = new AutoSpeedMode();
            AddInteriorComponent(typeof(IAutoSpeedMode), autoSpeedMode);
            InjectVehicle(autoSpeedMode);
            InjectVehiclePhysics(autoSpeedMode);

            FuelTank fuelTank = GetComponentInChildren<FuelTank>(includeInactive: true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            InjectVehicle(fuelTank);

            // The limiter's constructor takes this dumper instance, so the dumper must be created
            // first.
            Dumper dumper = Dumper.CreateIfDumper(this);
            AddInteriorComponent(typeof(IDumper), dumper);
            this.safetySpeedlimiter = new SafetySpeedLimiter(dumper);
            AddInteriorComponent(typeof(ISafetySpeedLimiter), this.safetySpeedlimiter);
            InjectVehiclePhysics(this.safetySpeedlimiter, true);

            var sensorController = GetComponentInChildren<SensorController>(includeInactive: true);
            AddInteriorComponent(typeof(ISensorController), sensorController);
            InjectVehicle(sensorController);

            // Registered but not injected, as in the hauler.
            var grillDryControl = GetComponentInChildren<GrillDryControl>(includeInactive: true);
            AddInteriorComponent(typeof(IGrillDryControl), grillDryControl);
        }
    }

}
