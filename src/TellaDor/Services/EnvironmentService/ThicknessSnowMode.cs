/*
 * Snow thickness steps; Snow0 is 0, so default(ThicknessSnowMode) is Snow0.
 */
namespace TellaDor.Services.EnvironmentService
{
    public enum ThicknessSnowMode
    {
        Snow0,
        Snow15,
        Snow30,
        Snow40
    }
}
