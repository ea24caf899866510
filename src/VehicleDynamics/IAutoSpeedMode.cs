/*
 * Holds a preselected speed mode chosen through SetSwitch, whether a set speed is active and its
 * target, the parameterless SetAccel and ResDecel commands, and a dump-floating flag.
 */
namespace VehicleDynamics
{
    public interface IAutoSpeedMode : IVehiclePhysicsReliant, IVehicleReliant
    {
        PreselectionAutoSpeedMode ActiveAutoSpeedMode { get; }
        void SetSwitch(PreselectionAutoSpeedMode switchMode);
        bool IsSpeedSetActive { get; }
        float TargetSpeed { get; }
        bool DumpIsFloating { get; set; }
        void SetAccel();
        void ResDecel();
    }
}
