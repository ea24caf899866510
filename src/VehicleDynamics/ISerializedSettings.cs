/*
 * Groups read-only vehicle settings in one object that can be handed to receivers: drag as a
 * three-component vector, cargo, stalling, drive and differential options, low-range ratio, and
 * nested speed and RPM settings.
 */
namespace VehicleDynamics
{
    /// <summary>
    /// Composite interface for the settings assets
    /// </summary>
    public interface ISerializedSettings
    {
        UnityEngine.Vector3 AsimetricDragCoefficient { get; }
        Cargo.Settings CargoSettings { get; }
        bool CanStall { get; }
        bool Has4WheelDrive { get; }
        bool HasDifferentialLock { get; }
        float LowRangeGearRatio { get; }
        SpeedSerializedSettings.Settings SpeedSettings { get; }
        RPMSerializedSettings.Settings RPMSettings { get; }
    }
}
