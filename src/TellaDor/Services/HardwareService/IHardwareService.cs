/*
 * Global hardware queries: whether VR is active and connected, the monitor angle, the screen
 * distance from the driver, the hardware config and the steering wheel name.
 */
namespace TellaDor.Services.HardwareService
{
    public interface IHardwareService : IGlobalService
    {
        bool IsVRActiveAndConnected();
        float GetMonitorsAngle();
        float GetScreenDistanceFromDriver();
        HardwareConfig HardwareConfig { get; }
        string SteeringWheelName { get; }
    }
}
