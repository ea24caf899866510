/*
 * Builds a tracked vehicle's components on top of the Vehicle base. It adds an ignition that works
 * without an engine, a FakeEngine, a fuel tank found among the children, tracks, an optional blade
 * and ripper, and the sensor controller, each registered under its interface. The fake engine is
 * ticked from Update and told to reposition after the base moves the vehicle. Braking distance and
 * maximum speed are fixed constants.
 */
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Input;
using VehicleDynamics.Sensor;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics
{
    [PublicAPI]
    public class TrackVehicle : Vehicle
    {
        private FakeEngine engine;

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            
            IgnitionWithoutEngine ignition = new IgnitionWithoutEngine();
            AddInteriorComponent(typeof(IIgnitionController), ignition);
            InjectVehicle(ignition);

            engine = new FakeEngine(1.5f);
            AddInteriorComponent(typeof(IEngine), engine);
            InjectVehicle(engine);

            // Inactive children are searched too; if no NoEngineFuelTank exists, registration
            // skips the null but InjectVehicle, not being optional, throws.
            NoEngineFuelTank fuelTank = GetComponentInChildren<NoEngineFuelTank>(true);
            AddInteriorComponent(typeof(IFuelTank), fuelTank);
            InjectVehicle(fuelTank);
            
            // If it has extra components add them            
         
            Tracks trackVehicle = new Tracks();
            AddInteriorComponent(typeof(ITracks), trackVehicle);
            InjectVehicle(trackVehicle);
            
            // If CreateIfMachineryBlade returns null, AddInteriorComponent skips registering it;
            // the same holds for the ripper below.
            MachineryBlade machineryBlade = MachineryBlade.CreateIfMachineryBlade(this);
            AddInteriorComponent(typeof(IMachineryBlade), machineryBlade);

            Ripper ripper = Ripper.CreateIfRipper(this);
            AddInteriorComponent(typeof(IRipper), ripper);
            
            SensorController vehicleSensorController = GetComponentInChildren<SensorController>(true);
            AddInteriorComponent(typeof(ISensorController),vehicleSensorController);
            InjectVehicle(vehicleSensorController);
        }

        void Update()
        {
            engine.Update();
        }

        public override void Reposition(Vector3 position, Quaternion rot)
        {
            base.Reposition(position, rot);
            engine.Reposition();
        }

        public override float TheoricalBrakingDistanceInMeters()
        {
            return 2f;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return 1f;
        }
    }
}
