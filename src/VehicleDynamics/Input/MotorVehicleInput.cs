/*
 * Basic road vehicle input with steering, throttle, clutch, ignition, brake, gear, speed, aids,
 * cargo and door modules.
 */
namespace VehicleDynamics.Input
{
    public class MotorVehicleInput : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public SteeringWheelInput steeringWheel;
        public AxisInput throttle;
        public ThrotleInput ThrottleInput;
        public ClutchInput clutch;
        public VehicleKeyInput ignition;
        public BrakesInput brakes;
        public BrakesComponentInput brakesComponent;
        public GearInput gearInput;
        public SpeedControlInput speedControl;
        public AidsInput aidsInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;
        /// <summary>
        /// With both door modules in WithMainDoor mode, one main-door press toggles the main door
        /// twice in the same frame.
        /// </summary>
        public DoorsWithRampInput doorsWithramp;
        #endregion
    }
}
