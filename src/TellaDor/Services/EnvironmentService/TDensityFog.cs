/*
 * Fog density cases; DEFAULT is 0, the value an unassigned TDensityFog field holds.
 */
namespace TellaDor.Services.EnvironmentService
{
    public enum TDensityFog
    {
        DEFAULT,
        EVENT,
        DIP,
        BEAM,
        ANTIFOG
    }
}
