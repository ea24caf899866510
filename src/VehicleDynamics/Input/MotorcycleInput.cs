/*
 * Two-wheeler input deriving straight from BaseInput, so no standard inputs are disabled and its
 * enabled state is left as it is; throttle and clutch share one threshold axis type.
 */
namespace VehicleDynamics.Input
{
    public class MotorcycleInput : BaseInput
    {
        #region Inputs

        public MotorBikeHandleBarInput steeringWheel;
        public ThresholdAxisInput throttle;
        public ThresholdAxisInput clutch;
        public MotorcycleIgnitionInput ignition;
        public SimpleGearInput geabox;
        public MotorcycleBrakesInput brakes;
        public LeanInput lean;
        public kickstandInput kickstand;
        public ManeuverInput maneuver;
        public FallOffInput fallOff;

        #endregion
    }
}
