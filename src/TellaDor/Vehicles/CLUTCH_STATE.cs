/*
 * Lists clutch states: engaged, disengaged, or transitioning between them.
 */
namespace TellaDor.Vehicles
{
    public enum CLUTCH_STATE { ENGAGE, DISENGAGE, TRANSITIONING }
}
