/*
 * Each value equals its cascade count, so a cast to int gives 0, 2 or 4 directly.
 */
namespace TellaDor.Services.EnvironmentService.Shadow
{
    public enum ShadowCascades
    {
        NoCascades = 0,
        TwoCascades = 2,
        FourCascades = 4
    }
}
