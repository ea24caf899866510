/*
 * Assembles a backhoe loader from the shared Vehicle base by creating or finding its parts and
 * registering each one under the interface that other code uses to look it up. The engine,
 * rabbit/turtle control, extended brakes, breakdown controller and inclinometer are wired to the
 * vehicle physics. The excavator, ignition, gearbox, fuel tank, sensors and the loader, backhoe
 * and stabilizer wrappers are wired to the vehicle, and machinery input needs neither. The engine
 * is also kept in a field because Update drives it every frame, after the base update and the
 * wheel sleep patch.
 */
using VehicleDynamics;
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Input;
using VehicleDynamics.Sensor;

namespace VehicleDynamics
{
public class BackhoeLoaderVehicle : Vehicle
{
	[SerializeField] private ConfigurableAutomaticGearboxController gearboxController;
	[SerializeField] private ExcavatorBackhoeSettings excavatorSettings;

	private float maxSpeedInKmPerHour;
	private float theoricalBrakingDistanceInMeters;
	/// <summary>
	/// Set in InitVehiclePhysicsDependencyComponents; Update dereferences it, so that method must
	/// have run before the first Update.
	/// </summary>
	private Engine engine;

	public override float TheoricalBrakingDistanceInMeters()
	{
		return theoricalBrakingDistanceInMeters;
	}

    public override float MaxSpeedInKilometersPerHour()
    {
		return maxSpeedInKmPerHour;
    }

    protected override void InitVehiclePhysicsDependencyComponents()
    {
        base.InitVehiclePhysicsDependencyComponents();
		// Passing true makes GetComponentInChildren also search inactive child objects, so a
		// disabled rabbit/turtle control is still found and registered.
		var rabbitTurtleControl = GetComponentInChildren<RabbitTurtleControl>(true);
		AddInteriorComponent(typeof(IRabbitTurtleControl), rabbitTurtleControl);
		InjectVehiclePhysics(rabbitTurtleControl, true);

		engine = new Engine();
		AddInteriorComponent(typeof(IEngine), engine);
        AddToInternalDependencies(engine);
		InjectVehiclePhysics(engine, false);

		var extendedBrakes = new ExtendedBrakes();
		AddInteriorComponent(typeof(IExtendedBrakes), extendedBrakes);
		InjectVehiclePhysics(extendedBrakes, false);

		// The controller is looked up by interface but then cast to BaseBreakdownController to
		// call Init, so the child found must derive from that class; if no child is found, the
		// Init call throws.
		var breakdownController = GetComponentInChildren<IBreakdownController>(true);
		AddInteriorComponent(typeof(IBreakdownController), breakdownController);
		((BaseBreakdownController) breakdownController).Init();

        var backHoeInclinometerSensorModule = GetComponentInChildren<InclinometerController>(true);
        AddInteriorComponent(typeof(IInclinometer), backHoeInclinometerSensorModule);
        InjectVehiclePhysics(backHoeInclinometerSensorModule, false);
    }
	protected override void InitVehicleDependencyComponents()
	{
		base.InitVehicleDependencyComponents();
		
		// One instance is registered under both excavator interfaces, so either lookup returns the
		// same object and state.
		var exca = new ExcavatorSideshiftBackhoe(excavatorSettings);
		AddInteriorComponent(typeof(IExcavatorSideshiftBackhoe), exca);
		AddInteriorComponent(typeof(IExcavator), exca);
		InjectVehicle(exca, true);

		var ignitionController = new MultiBlockableIgnitionController();
		AddInteriorComponent(typeof(IIgnitionController), ignitionController);
        AddInteriorComponent(typeof(IIgnitionControllerWithBlocker), ignitionController);
        InjectVehicle(ignitionController, false);

        InjectVehiclePhysics(gearboxController, false);
		AddInteriorComponent(typeof(IGearbox), gearboxController);
		InjectVehicle(gearboxController, false);

        var fuelTank = GetComponentInChildren<FuelTank>(true);
        AddInteriorComponent(typeof(IFuelTank), fuelTank);
        InjectVehicle(fuelTank, false);

		var sensorController = GetComponentInChildren<SensorController>(true);
        AddInteriorComponent(typeof(ISensorController), sensorController);
        InjectVehicle(sensorController, false);

        var wheelLoader = WheelLoader.CreateIfWheelLoader(this);
        AddInteriorComponent(typeof(IWheelLoader), wheelLoader);

        var backhoeLoader = BackhoeLoader.CreateIfBackhoeLoader(this);
        AddInteriorComponent(typeof(IBackhoeLoader), backhoeLoader);

        var stabilizers = Stabilizers.CreateIfVehicleHasStabilizers(this);
		AddInteriorComponent(typeof(IStabilizers), stabilizers);
	}

	protected override void InitComponentsWithoutDependencies()
	{
		base.InitComponentsWithoutDependencies();

		// GetComponent searches only this GameObject, not its children; without a MachineryInput,
		// nothing is registered for IMachineryInput.
		var machineryInput = GetComponent<MachineryInput>();
        if (machineryInput != null)
        {
            AddInteriorComponent(typeof(IMachineryInput), machineryInput);
        }
    }

    protected override void Update()
    {
        base.Update();

        SleepWheelPatch();

        engine.Update();
    }
}
}
