/*
 * Reads and sets a coupled flag, on top of IComponent.
 */
namespace VehicleDynamics
{
    public interface IFifthWheel : IComponent
    {
        bool IsCoupled { get; }
        void SetState(bool isCoupled);
    }
}
