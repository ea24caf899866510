/*
 * Triggers FallOff and GetUp, reports IsFallOff, and has an event named for each.
 */
namespace VehicleDynamics
{
    public interface IFallOff
    {
        bool IsFallOff { get; }
        event System.Action OnFallOff;
        event System.Action OnGetUp;
        void FallOff();
        void GetUp();
    }
}
