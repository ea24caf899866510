/*
 * Delegate that reports the current lamp flags.
 */
namespace TellaDor.Vehicles
{
    public delegate void LampsState(LAMPS_FLAGS lamps);
}
