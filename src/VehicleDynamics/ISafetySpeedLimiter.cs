/*
 * Reports the speed limit with speed control on and with it off, and switches that control.
 */
namespace VehicleDynamics
{
    public interface ISafetySpeedLimiter
    {
        float GetSpeedLimitWhenSpeedControlEnabled { get; }
        float GetSpeedLimitWhenSpeedControlDisabled { get; }
        bool IsSpeedControlEnabled { get; set; }
    }
}
