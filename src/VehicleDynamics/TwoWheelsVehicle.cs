/*
 * Assembles a motorcycle's components across the three Vehicle init stages. A kickstand needs no
 * dependencies. Aids, engine, fall-off generator, breakdown controller and inclinometer need the
 * physics base. Ignition, fuel tank, maneuver, sensor, lean and offroad controllers need the
 * vehicle. Components are looked up with GetComponentInChildren including inactive children, and a
 * non-optional inject throws when one is missing. Reposition also calls GetUp on the fall-off
 * generator after the base move. Braking distance is computed from the physics base, and top speed
 * is fixed.
 */
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Input;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics
{
    [PublicAPI]
    public class TwoWheelsVehicle : Vehicle
    {
        private Engine engine;
        private SensorController sensorController;
        private FuelTank fuelTank;
        private MotorcycleLeanWorkarround leanController;
        private Kickstand kickstand;
        private IgnitionController ignitionController;
        private ManeuverController maneuverController;
        private MotorcycleAidsController aids;
        private FallOffGenerator fallOffGenerator;
        private IBreakdownController breakDownController;

        protected override void InitComponentsWithoutDependencies()
        {
            base.InitComponentsWithoutDependencies();
            kickstand = new Kickstand();
            AddInteriorComponent(typeof(IKickstand), kickstand);           
        }
        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();
            
            aids = new MotorcycleAidsController();
            AddInteriorComponent(typeof(IAids), aids);
            InjectVehiclePhysics(aids); // This is asigned internally before being used by heavyweight aids.

            engine = new Engine();
            AddInteriorComponent(typeof(IEngine), engine);
            // Added to the internal dependencies so RefreshInternalDependencies calls its
            // GetInternalObject again.
            AddToInternalDependencies(engine);
            InjectVehiclePhysics(engine);

            fallOffGenerator = GetComponentInChildren<FallOffGenerator>(true);
            AddInteriorComponent(typeof(IFallOff), fallOffGenerator);
            // Not optional, so a missing FallOffGenerator child throws here.
            InjectVehiclePhysics(fallOffGenerator);
            
            breakDownController = GetComponentInChildren<IBreakdownController>(true);
            // Registered without injection; the following statement casts it to
            // BaseBreakdownController and calls Init, which throws if no child implements the
            // interface or if it is another type.
            AddInteriorComponent(typeof(IBreakdownController), breakDownController);
            ((BaseBreakdownController)breakDownController).Init();
            
            InclinometerController inclinometerController = GetComponentInChildren<InclinometerController>(true);
            AddInteriorComponent(typeof(IInclinometer),inclinometerController);
            // Not optional, so a missing InclinometerController child throws.
            InjectVehiclePhysics(inclinometerController);
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            ignitionController = new IgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            InjectVehicle(ignitionController);

            fuelTank = GetComponentInChildren<FuelTank>(true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            // Optional, so a motorcycle without a FuelTank child is accepted here.
            InjectVehicle(fuelTank, true);
            
            maneuverController = GetComponentInChildren<ManeuverController>(true);
            AddInteriorComponent(typeof(IManeuver), maneuverController);
            InjectVehicle(maneuverController);
            
            sensorController = GetComponentInChildren<SensorController>(true);
            AddInteriorComponent(typeof(ISensorController),sensorController);
            InjectVehicle(sensorController);
            
            leanController = GetComponentInChildren<MotorcycleLeanWorkarround>(true);
            AddInteriorComponent(typeof(IMotorcycleLean), leanController);
            InjectVehicle(leanController);

            OffroadController offroadController = GetComponentInChildren<OffroadController>(true);
            AddInteriorComponent(typeof(IOffroad), offroadController);
            InjectVehicle(offroadController);
        }


        public override void Reposition(Vector3 position, Quaternion rot)
        {
            base.Reposition(position, rot);
            fallOffGenerator.GetUp();
        }

        public override float TheoricalBrakingDistanceInMeters()
        {
            return Utils.TheoricalBrakingDistanceInMeters(vehicleBase);
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return 50f;
        }

    }
}
