/*
 * Same module layout as the motorcycle input, but with a scooter ignition module; it also derives
 * straight from BaseInput, so its enabled state is left as it is.
 */
namespace VehicleDynamics.Input
{
    public class ScooterInput : BaseInput
    {
        #region Inputs

        public MotorBikeHandleBarInput steeringWheel;
        public ThresholdAxisInput throttle;
        public ThresholdAxisInput clutch;
        public ScooterIgnitionInput ignition;
        public SimpleGearInput geabox;
        public MotorcycleBrakesInput brakes;
        public LeanInput lean;
        public kickstandInput kickstand;
        public ManeuverInput maneuver;
        public FallOffInput fallOff;

        #endregion
    }
}
