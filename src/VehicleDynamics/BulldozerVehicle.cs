/*
 * Assembles a bulldozer from the shared Vehicle base. The engine, gearbox, bulldozer logic and
 * inclinometer are registered as physics-level parts, and the ignition, fuel tank, blade, ripper,
 * sensors and rabbit/turtle control as vehicle-level parts, each under the interface used to look
 * it up. Unlike the backhoe loader, the gearbox is added to the internal dependencies, and the
 * braking distance and top speed are fixed constants.
 */
using UnityEngine;
using VehicleDynamics;

namespace VehicleDynamics
{
public class BulldozerVehicle : Vehicle
{
    [SerializeField] private GearboxController gearboxController;

    protected override void InitVehiclePhysicsDependencyComponents()
    {
        base.InitVehiclePhysicsDependencyComponents();

        var engine = new Engine();
        AddInteriorComponent(typeof(IEngine), engine);
        AddToInternalDependencies(engine);
        InjectVehiclePhysics(engine, false);

        // The gearbox comes from the serialized field, so it must be assigned in the inspector; it
        // receives the physics vehicle and joins the internal dependencies alongside the engine.
        InjectVehiclePhysics(gearboxController, false);
        AddInteriorComponent(typeof(IGearbox), gearboxController);
        AddToInternalDependencies(gearboxController);

        var bulldozer = new Bulldozer();
        AddInteriorComponent(typeof(IBulldozer), bulldozer);
        InjectVehiclePhysics(bulldozer, false);

        var inclinometerSensorModule = GetComponentInChildren<InclinometerController>(true);
        AddInteriorComponent(typeof(IInclinometer), inclinometerSensorModule);
        InjectVehiclePhysics(inclinometerSensorModule, false);
    }

    protected override void InitVehicleDependencyComponents()
    {
        base.InitVehicleDependencyComponents();

        var ignitionController = new MultiBlockableIgnitionController();
        AddInteriorComponent(typeof(IIgnitionController), ignitionController);
        AddInteriorComponent(typeof(IIgnitionControllerWithBlocker), ignitionController);
        InjectVehicle(ignitionController, false);

        var fuelTank = GetComponentInChildren<FuelTank>(true);
        AddInteriorComponent(typeof(IFuelTank), fuelTank);
        InjectVehicle(fuelTank, false);

        var machineryBlade = MachineryBlade.CreateIfMachineryBlade(this);
        AddInteriorComponent(typeof(IMachineryBlade), machineryBlade);

        var ripper = Ripper.CreateIfRipper(this);
        AddInteriorComponent(typeof(IRipper), ripper);

        var sensorController = GetComponentInChildren<VehicleDynamics.Sensor.SensorController>(true);
        AddInteriorComponent(typeof(VehicleDynamics.Sensor.ISensorController), sensorController);
        InjectVehicle(sensorController, false);

		// Here the rabbit/turtle control is a bulldozer-specific type, and it receives the vehicle
		// rather than the vehicle physics.
		var rabbitTurtleControl = GetComponentInChildren<BulldozerRabbitTurtleControl>(true);
		AddInteriorComponent(typeof(IRabbitTurtleControl), rabbitTurtleControl);
		InjectVehicle(rabbitTurtleControl, false);
    }

    /// <summary>
    /// Fixed values, whatever the gearbox or speed: 2 m of braking distance and a top speed of 1
    /// km/h.
    /// </summary>
    public override float TheoricalBrakingDistanceInMeters()
    {
        return 2f;
    }
    public override float MaxSpeedInKilometersPerHour(){
        return 1;
    }
}
}
