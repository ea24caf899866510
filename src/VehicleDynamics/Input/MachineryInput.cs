/*
 * Basic vehicle input for construction machinery that also implements IMachineryInput. It declares
 * module fields for ignition (including belt-gated ignition), loaders, dumpers, tracks,
 * excavators, stabilizers, speed and throttle modes, brakes, ripper, blade, haulers and dryer
 * control. BaseInput gathers these fields through GetInputModules and keeps only those enabled at
 * injection time.
 */
using VehiclePhysics;

namespace VehicleDynamics.Input
{
    public class MachineryInput : VehicleDynamicsProBasicInput, IMachineryInput
    {
        #region Inputs

        public VehicleKeyInput ignitionInput;
        /// <summary>
        /// Sets the key status on every physics step and blocks ignition while the belt button is
        /// not held.
        /// </summary>
        public BeltBlocksIgnitionInput beltBlocksIgnitionInput;
        public WheelLoaderInput wheelLoaderInput;
        public DumperInput dumperInput;
        public TracksInput tracksInput;
        public ExcavatorBackhoeInput excavatorBackhoeInput;
        public ExcavatorLoaderInput excavatorLoaderInput;
        public BackhoeLoaderInput backhoeLoaderInput;
        public StabilizersInput stabilizersInput;
        public RabbitTurtleInput rabbitTurtleInput;
        public TwoThrottleModesInput twoThrottleModesInput;
        public MachineryBrakesInput machineryBrakes;
        public RipperInput ripperInput;
        public MachineryBladeInput machineryBladeInput;
        public RigidFrameHaulerInput rigidFrameHaulerInput;
        public SafetySpeedLimiterInput safetySpeedLimiterInput;
        public AutoSpeedModeInput autoSpeedMode;
        public RigidFrameHaulerBrakesInput rigidFrameHaulerBrakes;
        public IxberiaBrakesInput ixberiaBrakesInput;
        public HydraulicRpmModeInput hydraulicRpmModeInput;
        public GrillsDryerInput GrillsDryInput;
        public IgnitionBlocketInput ignitionBlocketInput;
        public HeavyLoadModeInput heavyLoadModeInput;
        public ExcavatorPriorityModesInput excavatorPriorityModesInput;
        #endregion
    }
}
