/*
 * Network role values: NONE (0), HOST or CLIENT.
 */
namespace TellaDor.Services
{
    public enum NETWORK_MODE
    {
        NONE,
        HOST,
        CLIENT
    }
}
