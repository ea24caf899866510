/*
 * Reads a fill rate with full and empty checks, and sets the battery full, empty or to a given
 * rate.
 */
namespace VehicleDynamics
{
    public interface IBattery
    {
        float FillRate { get; }
        bool IsFull();
        bool IsEmpty();
        void SetFull();
        void SetEmpty();
        void SetFillRate(float rate);
    }
}
