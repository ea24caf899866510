/*
 * Lists automatic selector positions with implicit values from M = 0 to D5 = 9, and _Count is 10,
 * the number of entries before it.
 */
namespace VehicleDynamics
{
    public enum GearboxAutomaticGear
    {
        M,
        P,
        R,
        N,
        D,
        D1,
        D2,
        D3,
        D4,
        D5,
        _Count
    }
}
