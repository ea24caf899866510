/*
 * Scene service that holds the environment configuration and conditions. It changes daytime,
 * weather, modifiers, intensity and wind, and publishes each kind of change through its own event.
 */
namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentService : ISceneService
    {
        IEnvironmentConfiguration EnvironmentConfig { get; }
        EnvironmentConditions Conditions { get; }
        /// <summary>
        /// Both modifier events use the Obsolete ModifierChange delegate, so subscribing to them
        /// raises a compiler warning.
        /// </summary>
        event ModifierChange OnModifierEnabled;
        event ModifierChange OnModifierDisabled;
        event ModifierValidate OnValidateFail;
        //Environment Service Config
        event EnvironmentConfig OnEnvConfiguration;
        event Daytime OnDaytime;
        event Weather OnWeather;
        event EnvModifier OnEnvModifier;
        event Intensity OnIntensity;
        void NextDaytime();
        void NextWeather();
        /// <summary>
        /// SetModifier is overloaded on the daytime, weather and modifier enums; the two-argument
        /// modifier form takes the wanted enabled state explicitly.
        /// </summary>
        void SetModifier(EnvironmentParams.TDaytime daytime);
        void SetModifier(EnvironmentParams.TWeather sunny);
        void SetModifier(EnvironmentParams.TModifier modifierEnvironment);
        void SetModifier(EnvironmentParams.TModifier modifierEnvironment, bool toBeEnabled);
        void UpIntensity();
        void DownIntensity();
        void SetIntensity(EnvironmentParams.TIntensity intensity);
        bool IsLowVisibility();

        void SetActiveBridgeManager(bool isOn);

        /// <summary>
        /// WindConfig passes the intensity first and the direction second.
        /// </summary>
        event WindConfig OnWindConfiguration;

        void SetWindIntensity(EnvironmentParams.TIntensity intensity);

        void SetWindDirection(EnvironmentParams.TDirection direction);
        void DownWindIntensity();
        void UpWindIntensity();

    }
}
