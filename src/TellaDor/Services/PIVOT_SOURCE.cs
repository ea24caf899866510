/*
 * Pivot origin: LOCAL (0) or REMOTE.
 */
namespace TellaDor.Services
{
    public enum PIVOT_SOURCE
    {
        LOCAL,
        REMOTE
    }
}
