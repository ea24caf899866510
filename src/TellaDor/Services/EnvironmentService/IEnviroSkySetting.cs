/*
 * Exposes the sky's weather presets in a serializable dictionary keyed by WeatherIntensityKey.
 */
using Assets.tellador.CommonTools.Utils;
namespace TellaDor.Services.EnvironmentService
{
    public interface IEnviroSkySetting
    {
        SerializeDictionary<WeatherIntensityKey, EnviroWeatherPreset> EnviroSkyPreset { get; }
    }
}
