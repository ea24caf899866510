/*
 * Configures a rigid-frame haul truck. Physics initialisation creates the engine and fetches the
 * breakdown controller and inclinometer. Vehicle initialisation ties the suspension to the cargo
 * and adds a multi-blockable ignition controller, the serialized electric-engine gearbox, hauler
 * brakes, an auto speed mode, the fuel tank, a dumper from its factory with a safety speed
 * limiter, sensors and a grill-dry control. The protected fields let subclasses such as
 * IxberiaVehicle rebuild this sequence and still fill what Update uses. Each frame, Update adjusts
 * the sleep criteria, then advances the engine, the limiter and the auto speed mode.
 */
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;
using VehicleDynamics.Sensor;

namespace VehicleDynamics {
    public class RigidFrameHaulerVehicle : Vehicle {

        [SerializeField]
        protected ElectricEngineGearboxController gearboxController;

        [SerializeField]
        protected SuspensionModifier suspensionModifier;

        /* Variables Ixnofen Motrics*/
        private float maxSpeedInKmPerHour;

        /* Distance in meters */
        private float theoricalBrakingDistanceInMeters;

        /// <summary>
        /// Created in vehicle initialisation and updated every frame, so it must be non-null by the
        /// first frame.
        /// </summary>
        protected SafetySpeedLimiter safetySpeedlimiter;

        protected AutoSpeedMode autoSpeedMode;

        private Engine engine;

        public override float TheoricalBrakingDistanceInMeters() {
            return theoricalBrakingDistanceInMeters;
        }

        public override float MaxSpeedInKilometersPerHour() {
            return maxSpeedInKmPerHour;
        }

        protected override void InitComponentsWithoutDependencies() {
            base.InitComponentsWithoutDependencies();
        }

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();
            this.engine = new Engine();
            AddInteriorComponent(typeof(IEngine), engine);
            AddToInternalDependencies(this.engine);
            InjectVehiclePhysics(this.engine);

            // Cast to BaseBreakdownController for Init, so the child that is found must be of that
            // class and not null.
            var breakDownController = GetComponentInChildren<VehicleDynamics.Breakdown.IBreakdownController>(includeInactive: true);
            AddInteriorComponent(typeof(VehicleDynamics.Breakdown.IBreakdownController), breakDownController);
            ((VehicleDynamics.Breakdown.BaseBreakdownController)breakDownController).Init();

            var inclinometerController = GetComponentInChildren<InclinometerController>(includeInactive: true);
            AddInteriorComponent(typeof(IInclinometer), inclinometerController);
            InjectVehiclePhysics(inclinometerController);
        }

        /*
         * Método que se encarga de incializar las dependencias del vehículo.
         */
        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            // The suspension is linked only when a cargo manager exists.
            if (this.cargoManager != null)
            {
                this.suspensionModifier.Setup(this.VehicleBase, this.cargoManager);
            }

            var ignitionController = new MultiBlockableIgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            // One ignition object serves both interfaces, so both lookups share its state.
            AddInteriorComponent(typeof(IIgnitionControllerWithBlocker), ignitionController);
            InjectVehicle(ignitionController);

            // The gearbox gets the physics store first, then is registered, added to the internal
            // dependencies and injected with the vehicle store.
            InjectVehiclePhysics(this.gearboxController);
            AddInteriorComponent(typeof(IGearbox), this.gearboxController);
            AddToInternalDependencies(this.gearboxController);
            InjectVehicle(this.gearboxController);

            var rigidFrameHaulerBrakes = new RigidFrameHaulerBrakes();
            AddInteriorComponent(typeof(IRigidFrameHaulerBrakes), rigidFrameHaulerBrakes);
            InjectVehicle(rigidFrameHaulerBrakes);
            InjectVehiclePhysics(rigidFrameHaulerBrakes);

            this.autoSpeedMode = new AutoSpeedMode();
            AddInteriorComponent(typeof(IAutoSpeedMode), autoSpeedMode);
            InjectVehicle(autoSpeedMode);
            InjectVehiclePhysics(autoSpeedMode);

            FuelTank fuelTank = GetComponentInChildren<FuelTank>(includeInactive: true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            InjectVehicle(fuelTank);

            Dumper dumper = Dumper.CreateIfDumper(this);
            AddInteriorComponent(typeof(IDumper), dumper);
            // Built from the dumper instance created just before, so the dumper must exist first;
            // the limiter is injected only from the physics store.
            this.safetySpeedlimiter = new SafetySpeedLimiter(dumper);
            AddInteriorComponent(typeof(ISafetySpeedLimiter), this.safetySpeedlimiter);
            InjectVehiclePhysics(this.safetySpeedlimiter, true);

            var sensorController = GetComponentInChildren<SensorController>(includeInactive: true);
            AddInteriorComponent(typeof(ISensorController), sensorController);
            InjectVehicle(sensorController);

            // Registered as found among the children, without any injection.
            var grillDryControl = GetComponentInChildren<GrillDryControl>(includeInactive: true);
            AddInteriorComponent(typeof(IGrillDryControl), grillDryControl);
        }

        /*
         * Método Update, se ejecuta al comienzo del frame
         */
        private void Update()
        {
            // The sleep-criteria check runs before the engine, limiter and auto speed mode. None
            // of the three is null-checked, so initialisation must have run before the first
            // frame.
            SleepWheelPatch();
            this.engine.Update();
            this.safetySpeedlimiter.Update();
            this.autoSpeedMode.Update();
        }

        private void SleepWheelPatch()
        {
            //Quick fix to avoid deactivating the SpeedControl button if the handbrake is used while SpeedControl is activated.
            if (this.VehicleBase == null)
                return;

            int softBrakeToggle = this.VehicleBase.data.Get(1, 3);
            // Raw values are divided by 10000, so raw brake 1200 becomes 0.12, just above the 0.1
            // threshold.
            float brake = this.VehicleBase.data.Get(0, 1) / 10000.0f;
            int speedControlToggle = this.VehicleBase.data.Get(1, 12);
            float throttle = this.VehicleBase.data.Get(0, 4) / 10000.0f;
            // Relaxed requires all four conditions; for example, both toggles at 1, raw brake 3000
            // (0.3) and raw throttle 8000 (0.8) give Relaxed, while raw brake 500 (0.05) falls
            // back to Strict.
            if (softBrakeToggle != 0 && brake > 0.1f && speedControlToggle != 0 && throttle < 0.9)
            {
                this.VehicleBase.vehicleSleepCriteria = VehicleBase.VehicleSleepCriteria.Relaxed;
            }
            else
            {
                // Set explicitly every frame, so leaving the condition reverts the criteria at
                // once.
                this.VehicleBase.vehicleSleepCriteria = VehicleBase.VehicleSleepCriteria.Strict;
            }
        }
    }

}
