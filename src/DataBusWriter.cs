/*
 * Publishes the main vehicle's state onto the shared data bus once per physics step for the
 * duration of a scene. Zenject injection calls Resolve, which registers with the orchestrator and
 * disables the component. The orchestrator's InitializeInScene then captures vehicle components,
 * hooks infraction, breakdown and belt-button events, builds the list of per-component writers and
 * re-enables the component so FixedUpdate starts. Each FixedUpdate writes velocity, position,
 * wipers and adherence directly, then lets every collected writer write its own keys.
 * FinalizeInScene removes the subscriptions, disposes the writers and disables the component
 * again.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Bus;
using TellaDor.Services.Infraction;
using UnityEngine;
using Zenject;

public class DataBusWriter : MonoBehaviour, IInitializeInScene, IFinalizeInScene {

    /// <summary>
    /// Destination of every write in this class; all writers built in CreateWriters are handed this
    /// same instance.
    /// </summary>
    [Inject] IDataBusService bus;
    [Inject] IInputService input;
    [Inject] VehicleDynamics.IVehicleService vehicleService;
    [Inject] IVehicleLightsController lightController;
    /// <summary>
    /// _wiperManager and vehiclewiper are injected from the same interface; FixedUpdate reads each
    /// once per step and writes them under two separate keys, WiperStatus and Wipers.
    /// </summary>
    [Inject] IVehicleWiperManager _wiperManager;
    [Inject] IInfractionService infractionService;
    [Inject] IVehicleWiperManager vehiclewiper;
    [Inject] IOrchestrator orchestrator;
    [Inject] ITrafficService trafficService;
    [Inject] TellaDor.Configuration.IConfiguration configurationService;
    [Inject] IContextService contextService;
    /// <summary>
    /// Optional bindings may stay null; they are passed as-is to their writers' Create factories,
    /// so any null handling happens there.
    /// </summary>
    [InjectOptional] IDeformableTerrainsOperationsService miningOperationService;
    [InjectOptional] IPassengersService passengersService;
    [Inject] ExerciseTimeManager timeManager;
	[Inject] TellaDor.Services.EnvironmentService.IEnvironmentService environmentService;


    /// <summary>
    /// Captured in InitializeInScene from the main vehicle; FixedUpdate dereferences it every step,
    /// which is why the component stays disabled until that capture is done.
    /// </summary>
    VehicleDynamics.IVehicle vehicleQuery;
    VehicleDynamics.IEngine engine;
    VehicleDynamics.Breakdown.IBreakdownController breakdownController;
    bool[] doorsState;
    /// <summary>
    /// Null when the vehicle's dynamics are not a VehicleDynamics.Vehicle; Adherence then reports
    /// 0.
    /// </summary>
    VehiclePhysics.VehicleBase vehicleBase;
    VehicleDynamics.IWheels wheels;

    /// <summary>
    /// Input button id for the seat belt; the same constant is used to subscribe, read and
    /// unsubscribe, so all three stay in step if it changes.
    /// </summary>
    const int actionBelt = 32;

    /// <summary>
    /// Null before InitializeInScene and after FinalizeInScene; FixedUpdate iterates it without a
    /// null check, so it must run only while this list exists.
    /// </summary>
    private List<IBusWriter> writers;


    /// <summary>
    /// Run by Zenject after field injection; disabling here keeps Unity from calling FixedUpdate
    /// before InitializeInScene has set vehicleQuery and writers.
    /// </summary>
    [Inject]
    void Resolve()
    {
        SubscribeToFlow(orchestrator);
        enabled = false;
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        infractionService.SubscribeAnyInfraction(OnInfraction);
        // Press and release both route to the same handler, which ignores the event data and
        // re-reads the button, so the bus holds the current state after either edge.
        input.SubscribeButtonPressed(SeatBeltEngaged, actionBelt);
        input.SubscribeButtonReleased(SeatBeltEngaged, actionBelt);

        vehicleQuery = vehicleService.MainVehicle.Dynamics;
        engine = vehicleQuery.GetInteriorComponent<VehicleDynamics.IEngine>();
        // vehicleBase is reachable only through the concrete Vehicle type; the as-cast leaves it
        // null for any other IVehicle implementation instead of throwing.
        var vehicle = vehicleQuery as VehicleDynamics.Vehicle;
        vehicleBase = vehicle != null ? vehicle.VehicleBase : null;
        wheels = vehicleQuery.GetInteriorComponent<VehicleDynamics.IWheels>();
        breakdownController = vehicleService.MainVehicle.BreakdownController;
        // One handler serves both events; the Breakdown payload carries IsBrokenDown, so readers
        // tell a breakdown from a repair by that flag.
        breakdownController.OnBrokendown += OnVehicleBreakdown;
        breakdownController.OnRepaired += OnVehicleBreakdown;

        bus.Write(DataBusKey.VehicleStaticInfo, vehicleService.StaticInfo);
        // Seeds the Belt key with the button's state at start, so readers find a value before the
        // first press or release; the empty event data is never read.
        SeatBeltEngaged(new InputEventData());

        CreateWriters();

        // Enabled last, after the writer list exists, so the first FixedUpdate sees every writer.
        enabled = true;
    }

    private void SeatBeltEngaged(InputEventData obj)
    {
        var isEngaged = input.GetButton(actionBelt);
        bus.Write(DataBusKey.Belt, isEngaged);
    }

    /// <summary>
    /// Writers are created in a fixed order and FixedUpdate calls them in that order, so if two of
    /// them write the same key the later one's value stands at the end of each step; IVehicleBrakes
    /// and IExcavator each feed two different writers here.
    /// </summary>
    void CreateWriters()
    {
        writers = new List<IBusWriter>();

        AddWriter(ComponentWriter<VehicleDynamics.IIgnitionController, IgnitionWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IEngine, EngineWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IBulldozer, BulldozerWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IGearbox, GearboxWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IKickstand, KickstandWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IFuelTank, FuelTankWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IFifthWheel, FifthWheelWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IGearPreselector, GearPreselectorWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IAids, AidsWriter>.Create(bus, vehicleQuery));
        AddWriter(DoorsWriter.Create(bus, vehicleService));
        AddWriter(ComponentWriter<VehicleDynamics.Sensor.ISensorController, SensorControllerWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ISnowPlow, SnowPlowWriter>.Create(bus, vehicleQuery));
        AddWriter(VehicleInputWriter.Create(bus, vehicleService, input));
        AddWriter(LightsWriter.Create(bus, lightController));
        AddWriter(ComponentWriter<VehicleDynamics.ISpeedControlDevice, SpeedControlDeviceWriter>.Create(bus, vehicleQuery));
        AddWriter(ExtendedLightsWriter.Create(bus, vehicleService, lightController));
        AddWriter(SceneryCargoManagerWriter.Create(bus, miningOperationService));
        AddWriter(ComponentWriter<VehicleDynamics.ICargo, CargoWriter>.CreateWithFirstFound(bus, vehicleService));
        AddWriter(ComponentWriter<VehicleDynamics.IDumper, DumperWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IInclinometer, InclinometerWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IOffroad, OffroadWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ITransfer, TransferWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IWheelLoader, WheelLoaderWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IStabilizers, StabilizersWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IExcavator, ExcavatorBackhoeWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IRipper, RipperWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IMachineryBlade, MachineryBladeWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IBackhoeLoader, BackhoeLoaderWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IBattery, BatteryWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IFork, ForkControllerWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<IDragForce, WindWriter>.Create(bus, vehicleQuery));
        AddWriter(TrafficWriter.Create(bus, trafficService, configurationService, contextService));
        AddWriter(PassengersWriter.Create(bus, passengersService));
        AddWriter(ComponentWriter<VehicleDynamics.IRampControl, RampWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IVehicleBrakes, BrakesWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ILifter, AGXForkWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IInchingPedal, InchingPedalWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IDeadMan, DeadmanPedalWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IVehicleBrakes, ExtendedBrakesWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IRabbitTurtleControl, RabbitTurtleModeWriterOneSignal>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ComponentBasedModel.ILiftAGXSensorController, VehicleDynamics.ComponentBasedModel.LiftAGXSensorWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IRigidFrameHaulerBrakes, RigidFrameHaulerBrakesWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ITracks, TracksWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IExcavatorOpenableBucket, ExcavatorLoaderWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IAutoSpeedMode, AutoSpeedModeWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IHydraulicRPMControl, HydraulicRPMControlWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IAccelerometer, VehicleDynamics.ComponentBasedModel.AccelerometerWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IBrakeAssistantDevice, BrakeAssistantWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.Breakdown.IBreakdownController, MotorVehicleBreakdownWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.MilitaryRG31IgnitionControllerComponent, RG31IgnitionWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.MilitaryLMVIgnitionControllerComponent, LMVIgnitionWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ITransferBox, TransferBoxWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IDifferentialLock, DifferentialLockWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IBlackout, BlackoutWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IHeating, HeatingWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IGrillDryControl, GrillsDryerWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ISafetySpeedLimiter, SpeedLimiterWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IHydraulicsPrelubrication, HydraulicsPrelubricationWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IHeavyLoadMode, HeavyLoadModeWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IExcavator, ExcavatorWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IExcavatorPriorityModes, ExcavatorPriorityModesWriter>.Create(bus, vehicleQuery));
        AddWriter(MachineryInputWriter.Create(bus, vehicleQuery, input));
        AddWriter(ComponentWriter<VehicleDynamics.IMotograder, MotograderWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.IAirConditioning, AirConditioningWriter>.Create(bus, vehicleQuery));
        AddWriter(ComponentWriter<VehicleDynamics.ITirePressureEmulatorComponent, AutomaticInflationWriter>.Create(bus, vehicleQuery));
        AddWriter(TimeWriter.Create(bus, timeManager));
		AddWriter(EnvironmentWriter.Create(bus, environmentService));
    }

    /// <summary>
    /// Null results from the Create factories are dropped, so the per-step loop needs no null check
    /// and absent components cost nothing per step.
    /// </summary>
    private void AddWriter(IBusWriter writer)
    {
        if (writer != null)
        {
            writers.Add(writer);
        }
    }

    public void FinalizeInScene()
    {
        if (infractionService != null)
        {
            infractionService.UnSubscribeAnyInfraction(OnInfraction);
        }

        if (breakdownController != null)
        {
            breakdownController.OnBrokendown -= OnVehicleBreakdown;
            breakdownController.OnRepaired -= OnVehicleBreakdown;
        }

        if (input != null)
        {
            input.UnsubscribeButtonPressed(SeatBeltEngaged, actionBelt);
            input.UnsubscribeButtonReleased(SeatBeltEngaged, actionBelt);
        }

        DisposeWriters();
        // DisposeWriters has just nulled the list; without disabling, the next FixedUpdate would
        // throw on writers.Count.
        enabled = false;
    }

    /// <summary>
    /// Runs at Unity's fixed physics rate while enabled; the direct keys are written before the
    /// writers run, so a writer reading those keys in the same step sees this step's values.
    /// </summary>
    void FixedUpdate()
    {
        bus.Write(DataBusKey.Velocity, vehicleQuery.VehicleRigidbody.SpeedInKilometersPerHour());
        bus.Write(DataBusKey.UserPosition, vehicleQuery.VehicleTransform.Position);
        bus.Write(DataBusKey.WiperStatus, _wiperManager.GetWiperStatus());
        bus.Write(DataBusKey.Wipers, vehiclewiper.GetWiperStatus());
        bus.Write(DataBusKey.Adherence, Adherence());

        for (int i = 0; i < writers.Count; i++)
        {
            writers[i].Write();
        }
    }

    /// <summary>
    /// Averages grip over vehicleBase.wheelCount, not over the wheels that have a ground material:
    /// with 4 wheels, two on grip 0.8 and two with no material, the sum is 1.6 and the result 0.4.
    /// </summary>
    private float Adherence()
    {
        if (vehicleBase == null)
            return 0f;

        var adherence = 0f;
        foreach (var wheel in wheels.WheelStates())
        {
            if (ObjectUtil.IsNotNull(wheel.groundMaterial))
            {
                adherence += wheel.groundMaterial.grip;
            }
        }

        return adherence / vehicleBase.wheelCount;
    }

    /// <summary>
    /// Forwards each infraction unchanged to the Infraction key; the live bus fires on-write
    /// callbacks on every write, so repeated equal infractions still reach those subscribers.
    /// </summary>
    private void OnInfraction(InfractionEventData obj)
    {
        bus.Write(DataBusKey.Infraction, obj);
    }

    /// <summary>
    /// Writes the whole Breakdown and also its IsBrokenDown and Id under their own keys, so readers
    /// can watch just the flag or the id.
    /// </summary>
    private void OnVehicleBreakdown(VehicleDynamics.Breakdown.Breakdown obj)
    {
        bus.Write(DataBusKey.Breakdown, obj);
        bus.Write(DataBusKey.IsBrokenDown, obj.IsBrokenDown);
        bus.Write(DataBusKey.BreakdownId, obj.Id);
    }

    /// <summary>
    /// Disposes in creation order, then clears and nulls the list; it must run at most once per
    /// InitializeInScene, since a second call finds writers null.
    /// </summary>
    private void DisposeWriters()
    {
        for (int i = 0; i < writers.Count; i++)
        {
            writers[i].Dispose();
        }
        writers.Clear();
        writers = null;
    }
}
