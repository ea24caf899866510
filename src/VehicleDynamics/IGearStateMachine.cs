/*
 * Passes a GearboxStateMachine.Event to NextGear.
 */
namespace VehicleDynamics
{
    public interface IGearStateMachine
    {
        void NextGear(GearboxStateMachine.Event e);
    }
}
