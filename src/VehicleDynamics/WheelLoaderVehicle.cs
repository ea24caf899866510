/*
 * Configures a wheel loader on the Vehicle base, choosing a wheeled or tracked drivetrain from the
 * serialized _trackedVehicle flag. The physics stage adds machinery input when present, either
 * kind of rabbit-turtle control, an engine, extended brakes and a breakdown controller. The
 * vehicle stage adds the wheel loader, a multi-blocker ignition, a gearbox or hydraulic tracks, a
 * fuel tank and the sensor controller. Update ticks the base, adjusts the physics sleep criteria,
 * and advances the engine every frame.
 */
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Input;
using VehicleDynamics.Sensor;
using VehiclePhysics;

namespace VehicleDynamics
{
    [PublicAPI]
    public class WheelLoaderVehicle : Vehicle
    {
        [SerializeField] 
        private ConfigurableAutomaticGearboxController gearboxController;
        
        [SerializeField]
        private bool _trackedVehicle = false;
        

        private float maxSpeedInKmPerHour;
        private float theoricalBrakingDistanceInMeters;
        
        private Engine engine;
        
        public override float TheoricalBrakingDistanceInMeters()
        {
            return theoricalBrakingDistanceInMeters;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return maxSpeedInKmPerHour;
        }

        protected override void InitComponentsWithoutDependencies()
        {
            base.InitComponentsWithoutDependencies();
            // GetComponent searches only this GameObject, not its children, and a missing
            // MachineryInput is simply not registered.
            MachineryInput machineryInput = GetComponent<MachineryInput>();
            if (machineryInput != null)
                AddInteriorComponent(typeof(IMachineryInput),machineryInput);
        }
        
        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();
            
            RabbitTurtleControl rabbitTurtleControl = GetComponentInChildren<RabbitTurtleControl>(true);
            
            // When no RabbitTurtleControl is found, a TrackVehicleRabbitTurtleControl is tried
            // instead; if neither exists, nothing is registered under IRabbitTurtleControl.
            if (ObjectUtil.IsNull(rabbitTurtleControl))
            {
                TrackVehicleRabbitTurtleControl trackVehicleRabbitTurtleControl = GetComponentInChildren<TrackVehicleRabbitTurtleControl>(true);
                if (trackVehicleRabbitTurtleControl != null)
                {
                    AddInteriorComponent(typeof(IRabbitTurtleControl),trackVehicleRabbitTurtleControl);
                    InjectVehiclePhysics(trackVehicleRabbitTurtleControl,true);
                }
            }
            else
            {
                AddInteriorComponent(typeof(IRabbitTurtleControl),rabbitTurtleControl);
                InjectVehiclePhysics(rabbitTurtleControl,true);
            }
            
            engine = new Engine();
            AddInteriorComponent(typeof(IEngine), engine);
            // Added to the internal dependencies so RefreshInternalDependencies calls its
            // GetInternalObject again.
            AddToInternalDependencies(engine);
            InjectVehiclePhysics(engine);            

            ExtendedBrakes extendedBrakes = new ExtendedBrakes();
            AddInteriorComponent(typeof(IExtendedBrakes), extendedBrakes);
            InjectVehiclePhysics(extendedBrakes);   
            
            IBreakdownController breakDownController = GetComponentInChildren<IBreakdownController>(true);
            // Registered without injection; the following statement casts it to
            // BaseBreakdownController and calls Init, which throws if the child is missing or of
            // another type.
            AddInteriorComponent(typeof(IBreakdownController), breakDownController);
            ((BaseBreakdownController)breakDownController).Init();
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            WheelLoader wheelLoader = WheelLoader.CreateIfWheelLoader(this);
            AddInteriorComponent(typeof(IWheelLoader), wheelLoader);

            MultiBlockableIgnitionController ignitionController = new MultiBlockableIgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            // The same instance is registered under both interfaces, so both lookups return one
            // controller.
            AddInteriorComponent(typeof(IIgnitionControllerWithBlocker), ignitionController);
            InjectVehicle(ignitionController);
            
            if (!_trackedVehicle)
            {
                // The serialized gearbox gets both the physics base and this vehicle; both calls
                // are non-optional, so an unassigned field throws.
                InjectVehiclePhysics(gearboxController);
                // Track Vehicles doesn't need a gearbox, there is no iteration with. Anyway the engine controller needs a gearbox. this gearbox runs at clutch 1 and automatic.
                AddInteriorComponent(typeof(IGearbox), gearboxController);
                InjectVehicle(gearboxController);
            }
            else
            {
                HydraulicTracks hydraulicTracks = new HydraulicTracks();
                // Tracked loaders get a new HydraulicTracks under ITracks and no IGearbox entry.
                AddInteriorComponent(typeof(ITracks), hydraulicTracks);
                InjectVehicle(hydraulicTracks);
            }
            
            // If it has extra components add them
            FuelTank fuelTank = GetComponentInChildren<FuelTank>(true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            // Not optional, so a missing FuelTank child throws.
            InjectVehicle(fuelTank);
            
            SensorController vehicleSensorController = GetComponentInChildren<SensorController>(true);
            AddInteriorComponent(typeof(ISensorController),vehicleSensorController);
            InjectVehicle(vehicleSensorController);
        }

        protected override void Update()
        {
            base.Update();

            // SleepWheelPatch returns early until VehicleBase is set, but engine is created in
            // Init, so this relies on SetVehiclePhysics having run before the first frame.
            SleepWheelPatch();
            engine.Update();
        }
    }
}
