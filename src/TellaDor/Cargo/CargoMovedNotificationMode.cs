/*
 * Two ways of notifying cargo movement, by zone or by distance; ZONE_MODE is zero.
 */
namespace TellaDor.Cargo
{
    public enum CargoMovedNotificationMode
    {
        ZONE_MODE,
        DISTANCE_MODE
    }
}
