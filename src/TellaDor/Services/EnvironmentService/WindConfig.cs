/*
 * Wind callback whose first argument is the intensity and whose second is the direction.
 */
namespace TellaDor.Services.EnvironmentService
{
    public delegate void WindConfig(EnvironmentParams.TIntensity value, EnvironmentParams.TDirection value1);
}
