/*
 * Tire inflation controller with an enable switch, burst and speed values, and flags for stand-by,
 * load, road, trail, sand and critical modes. SetInput chooses a pressure type, and only stand-by,
 * load and enable have their own setters.
 */
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public interface ITirePressureEmulatorComponent
    {
        bool EnableSystem { get; }
        float InflationBurst { get; }
        float InflationSpeed { get; }
        bool InflationStandBy { get; }
        bool InflationLoad { get; }
        bool InflationRoad { get; }
        bool InflationTrail { get; }
        bool InflationSand { get; }
        bool InflationCritic { get; }
        void SetInflationStandBy(bool _inflationStandBy);
        void SetInflationLoad(bool _inflationLoad);
        void SetEnableSystem(bool _enableSystem);
        void SetInput(TirePressureEmulatorComponent.TirePressureType tirePressureType);
    }
}
