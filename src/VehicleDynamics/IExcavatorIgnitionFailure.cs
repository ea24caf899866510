/*
 * Sets an ignition failure from a cause, a blocked flag and an accelerator value that defaults to
 * 0, and reports IsFailing.
 */
namespace VehicleDynamics
{
    public interface IExcavatorIgnitionFailure
    {
        void SetIgnitionFailure(ExcavatorIgnitionFailure.Cause cause, bool isBlocked, float accelValue = 0f);
        bool IsFailing { get; }
    }
}
