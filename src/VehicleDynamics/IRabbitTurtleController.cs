/*
 * Rabbit and turtle queries, explicit setters and a toggle, plus an event raised when the mode
 * changes.
 */
namespace VehicleDynamics
{
    public interface IRabbitTurtleController
    {
        bool IsTurtle { get; } 
        bool IsRabbit { get; }
        void ToggleMode();
        void SetTurtleMode();
        void SetRabbitMode();
        event System.Action OnModeChanged;
    }
}
