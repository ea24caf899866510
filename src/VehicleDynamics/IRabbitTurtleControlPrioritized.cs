/*
 * Adds a mode overload that says whether the change is automatic.
 */
namespace VehicleDynamics {
    public interface IRabbitTurtleControlPrioritized : IRabbitTurtleControl 
    {
        void SetMode(RabbitTurtleControl.Mode newMode, bool automatic);
    }
}
