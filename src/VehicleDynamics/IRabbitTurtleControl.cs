/*
 * Sets and reads the rabbit or turtle mode defined by RabbitTurtleControl.Mode.
 */
namespace VehicleDynamics {
    public interface IRabbitTurtleControl
    {
        void SetMode(RabbitTurtleControl.Mode newMode);
        RabbitTurtleControl.Mode CurrentMode {get;}
    }
}
