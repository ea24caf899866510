/*
 * Breakdown contract with a restore time and a failure check driven by time.
 */
namespace VehicleDynamics.Breakdown
{
    public interface IBreakdownWithTimer
    {
        float BreakdownRestoreTime { get; }
        bool CheckFailure(float time);
    }
}
