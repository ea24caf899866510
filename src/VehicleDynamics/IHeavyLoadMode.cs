/*
 * Reads and sets one active flag for a heavy-load mode.
 */
namespace VehicleDynamics
{
    public interface IHeavyLoadMode
    {
        bool IsActive { get; }
        void SetActive(bool _enable);
    }
}
