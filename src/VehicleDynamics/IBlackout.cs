/*
 * Holds two on/off states, Blackout and Dash, each with its own setter, on top of IComponent.
 */
namespace VehicleDynamics
{
    public interface IBlackout : IComponent
    {
        bool Blackout { get; }
        bool Dash { get; }
        void SetBlackout(bool state);
        void SetDash(bool state);
    }
}
