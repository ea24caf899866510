/*
 * Configures a motor grader. Physics initialisation creates the engine, the grader component and
 * extended brakes, and fetches the breakdown controller and inclinometer from the children.
 * Vehicle initialisation adds a multi-blockable ignition controller, the serialized automatic
 * gearbox, a ripper from its factory, the fuel tank and sensors. Update runs the base update, then
 * SleepWheelPatch, then the engine.
 */
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace VehicleDynamics {

    public class MotograderVehicle : Vehicle {
        
        [SerializeField]
        ConfigurableAutomaticGearboxController gearboxController;

        /* Variables Ixnofen Motrics*/
        private float maxSpeedInKmPerHour;
        /* Distance in meters */
        private float theoricalBrakingDistanceInMeters;

        private Engine engine;

        public override float TheoricalBrakingDistanceInMeters()
        {
            return this.theoricalBrakingDistanceInMeters;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return this.maxSpeedInKmPerHour;
        }

        protected override void InitComponentsWithoutDependencies() {
            base.InitComponentsWithoutDependencies();
        }

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            // The engine is also added to the internal dependencies, which the grader and extended
            // brakes components are not.
            this.engine = new Engine();
            AddInteriorComponent(typeof(IEngine), this.engine);
            AddToInternalDependencies(engine);
            InjectVehiclePhysics(engine);
            
            Motograder motograder = new Motograder();
            AddInteriorComponent(typeof(IMotograder), motograder);
            InjectVehiclePhysics(motograder);

            var extendedBrakes = new ExtendedBrakes();
            AddInteriorComponent(typeof(IExtendedBrakes), extendedBrakes);
            InjectVehiclePhysics(extendedBrakes);

            // Held only in a local and reached afterwards only through IBreakdownController; Init
            // requires the child to be a non-null BaseBreakdownController.
            var breakDownController = GetComponentInChildren<IBreakdownController>(includeInactive: true);
            AddInteriorComponent(typeof(IBreakdownController), breakDownController);
            ((BaseBreakdownController)breakDownController).Init();

            var inclinometerController = GetComponentInChildren<InclinometerController>(includeInactive: true);
            AddInteriorComponent(typeof(IInclinometer), inclinometerController);
            InjectVehiclePhysics(inclinometerController);
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            var ignitionController = new MultiBlockableIgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            // The same instance is registered under both ignition interfaces, so both lookups
            // share one state.
            AddInteriorComponent(typeof(IIgnitionControllerWithBlocker), ignitionController);
            InjectVehicle(ignitionController);

            /* Inyección de la tienda de VehiclePhysics */
            InjectVehiclePhysics(gearboxController);

            /* Inyección de la tienda del vehículo */
            AddInteriorComponent(typeof(IGearbox), gearboxController);
            // The gearbox is injected from both stores, physics first, but in this class it is not
            // added to the internal dependencies.
            InjectVehicle(gearboxController);

            /* Instanciamos el componente que es responsable del ripper */
            Ripper ripper = Ripper.CreateIfRipper(this);
            // The factory's result is registered as returned, whatever CreateIfRipper decided for
            // this vehicle.
            AddInteriorComponent(typeof(IRipper), ripper);

            /* Instanciamos e inyectamos las dependencias del componente que es responsable del uso del combustible */
            FuelTank fuelTank = GetComponentInChildren<FuelTank>(includeInactive: true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            InjectVehicle(fuelTank);

            /* Instanciamos e inyectamos las dependencias del componente que es responsable de la gestión de sensores */
            var sensorController = GetComponentInChildren<VehicleDynamics.Sensor.SensorController>(includeInactive: true);
            AddInteriorComponent(typeof(VehicleDynamics.Sensor.ISensorController), sensorController);
            InjectVehicle(sensorController);
        }

        protected override void Update()
        {
            base.Update();
            SleepWheelPatch();
            // There is no null check, so the engine from physics initialisation must exist before
            // the first frame.
            this.engine.Update();
        }
    }

}
