/*
 * Basic vehicle input that declares a field for each of many input module kinds, so a single
 * component can carry any mix of them. The fields are gathered through BaseInput's
 * GetInputModules, which keeps only the modules that are enabled at injection time, so unused ones
 * can stay disabled.
 */
namespace VehicleDynamics.Input
{
    public class EveryInputController : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public AidsInput aidsInput;
        public AxisInput axisInput;
        public BrakesInput brakesInput;
        public BreakdownInput breakdownInput;
        public ButtonInput buttonInput;
        public CargoInput cargoInput;
        /// <summary>
        /// This module reads both door buttons, and its mode picks either press toggles or timed
        /// toggling of all doors.
        /// </summary>
        public DoorsInput doorsInput;
        public FallOffInput fallOffInput;
        /// <summary>
        /// GearInput has an injected vehicle service that it uses in its own Init, and the
        /// container injection in BaseInput.Init runs before that Init.
        /// </summary>
        public GearInput gearInput;
        public kickstandInput kickstandInput;
        public LeanInput leanInput;
        public ManeuverInput maneuverInput;
        public MotorcycleIgnitionInput motorcycleIgnitionInput;
        public SimpleGearInput simpleGearInput;
        public SnowPlowInput snowPlowInput;
        public SpeedControlInput speedControlInput;
        public SteeringWheelInput steeringWheelInput;
        public ThresholdAxisInput thresholdAxisInput;
        public TracksInput tracksInput;
        public TrailerBrakesInput trailerBrakesInput;
        public VehicleKeyInput vehicleKeyInput;
        public WheelLoaderInput wheelLoaderInput;
        public BackhoeLoaderInput backhoeLoaderInput;
        public StabilizersInput stabilizersInput;
        public RabbitTurtleInput rabbitTurtleInput;
        public TwoThrottleModesInput twoThrottleModesInput;
        public ThrotleInput throtleInput;
        public DumperInput dumperInput;
        public ExcavatorBackhoeInput excavatorBackhoeInput;
        public ExcavatorLoaderInput excavatorLoaderInput;
        public RigidFrameHaulerInput rigidFrameHaulerInput;
        public SafetySpeedLimiterInput safetySpeedLimiterInput;
        public AutoSpeedModeInput autoSpeedMode;
        public RigidFrameHaulerBrakesInput rigidFrameHaulerBrakes;
        public IxberiaBrakesInput ixberiaBrakesInput;
        public HydraulicRpmModeInput hydraulicRpmModeInput;
        public IgnitionBlocketInput ignitionBlocketInput;
        public HeavyLoadModeInput heavyLoadModeInput;
        public ExcavatorPriorityModesInput excavatorPriorityModesInput;
        #endregion
    }
}
