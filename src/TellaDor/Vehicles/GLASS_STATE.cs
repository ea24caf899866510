/*
 * Lists glass states: normal, broken, muddy, clean, shot and repaired.
 */
namespace TellaDor.Vehicles
{
    public enum GLASS_STATE
    {
        NORMAL,
        BROKEN,
        MUD,
        CLEAN,
        SHOT,
        REPAIRED
    }
}
