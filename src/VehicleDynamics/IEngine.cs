/*
 * Adds engine readings to IComponent: rpm and its idle, minimum and maximum, torque, power, load,
 * fuel rate, and stalled and working checks. It also has a CanStall switch and setters that block
 * fuel flow or set the fuel ratio.
 */
namespace VehicleDynamics
{
    public interface IEngine : IComponent
    {
        float Rpm();
        float IdleRpm { get; }
        float MinRpm { get; }
        float MaxRpm { get; }
        float Torque();
        float Power();
        bool IsStalled();
        bool IsWorking();
        float EngineLoad();
        bool CanStall { get; set; }
        float GetEngineFuelRate();
        void BlockFuelFlow(bool isBlocked);
        void SetFuelRatio(float ratio);
    }
}
