/*
 * Wires a VehiclePhysics-driven motor vehicle into the vehicle's registry of interior components,
 * where each part is stored under an interface type so other parts can look it up. Physics
 * initialisation casts the physics base to VPVehicleController, caches its top speed, and creates
 * the engine and breakdown controller. Vehicle initialisation ties the suspension to the cargo and
 * registers the fuel tank and sensors found among the children. SetVehicleBehind retunes the
 * suspension to a trailing vehicle's cargo, and Update advances the engine each frame.
 */
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using VehicleDynamics.Breakdown;
using Zenject;

namespace VehicleDynamics {
    public class ConfigurableMotorVehicle : Vehicle {

        [SerializeField]
        SuspensionModifier suspensionModifier;

        /* Variables Ixnofen Motrics*/
        private float maxSpeedInKmPerHour;
        /* Distance in meters */
        private float theoricalBrakingDistanceInMeters;

        private SensorController sensorController;
        private FuelTank fuelTank;
        private SpeedControlDevice speedControl;
        private Engine engine;
        private TransferController transferController;
        private IBreakdownController breakDownController;
        [Inject]
        private ICoroutineService coroutineService;
        private VPVehicleController vehicleController;

        public override float TheoricalBrakingDistanceInMeters()
        {
            // Recomputed on every call from the controller's current state and stored in the
            // field, so it relies on vehicleController having been assigned during physics
            // initialisation.
            theoricalBrakingDistanceInMeters = Utils.TheoricalBrakingDistanceInMeters(this.vehicleController);
            return theoricalBrakingDistanceInMeters;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return this.maxSpeedInKmPerHour;
        }

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            // The explicit cast throws InvalidCastException if the physics base is any other
            // controller type; a null base simply yields null.
            this.vehicleController = (VPVehicleController)this.vehicleBase;

            // Computed only once here, so MaxSpeedInKilometersPerHour returns this cached value
            // and does not follow later changes to the controller.
            this.maxSpeedInKmPerHour = Utils.MaxSpeedInKmPerHour(this.vehicleController);

            engine = new Engine();
            AddInteriorComponent(typeof(IEngine), engine);
            AddToInternalDependencies(engine);
            InjectVehiclePhysics(engine);

            // A BaseBreakdownController must exist among the children, inactive ones included,
            // because the result is cast to that class to call Init, which fails on null or on
            // another IBreakdownController type.
            this.breakDownController = GetComponentInChildren<IBreakdownController>(includeInactive: true);
            AddInteriorComponent(typeof(IBreakdownController), this.breakDownController);
            ((BaseBreakdownController)this.breakDownController).Init();
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            
            if (this.cargoManager != null)
            {
                this.suspensionModifier.Setup(this.VehicleBase, this.cargoManager);
            }
            
            this.fuelTank = GetComponentInChildren<FuelTank>(includeInactive: true);
            AddInteriorComponent(typeof(IFuelTank), this.fuelTank);
            InjectVehicle(this.fuelTank);

            this.sensorController = GetComponentInChildren<SensorController>(includeInactive: true);
            AddInteriorComponent(typeof(ISensorController), this.sensorController);
            InjectVehicle(this.sensorController);
        }

        public override void SetVehicleBehind(Vehicle v)
        {
            base.SetVehicleBehind(v);
            // v must not be null, because it is dereferenced right after the base call.
            ICargo cargo = v.GetInteriorComponent<ICargo>();
            if (cargo != null)
            {
                this.suspensionModifier.Setup(this.vehicleBase, cargo);
            }
        }

        protected override void Update()
        {
            base.Update();
            SleepWheelPatch();
            // Skipped while engine is still null, before physics initialisation has created it.
            this.engine?.Update();
        }
    }

}
