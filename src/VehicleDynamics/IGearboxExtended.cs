/*
 * Adds a SetAutomaticMode overload that takes a GearboxAutomaticGear instead of an int.
 */
namespace VehicleDynamics
{
    public interface IGearboxExtended : IGearbox
    {
        void SetAutomaticMode(GearboxAutomaticGear _mode);
    }
}
