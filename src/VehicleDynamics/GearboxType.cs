/*
 * Names the two gearbox kinds; Manual is 0, so an unassigned GearboxType reads as Manual.
 */
namespace VehicleDynamics
{
    public enum GearboxType
    {
        Manual,
        Automatic
    }
}
