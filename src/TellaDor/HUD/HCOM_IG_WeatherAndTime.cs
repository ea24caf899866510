/*
 * Shows weather and time-of-day icons from a sprite atlas and keeps them in step with the
 * environment service. InitializeComponent draws the current configuration and subscribes to
 * changes. OnDisable detaches, and OnEnable reattaches and redraws once the component has been
 * initialized. The atlas is requested after injection and may be delivered later through a
 * callback.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_WeatherAndTime : AbstractHComponent
    {
        private SpriteAtlas atlas;

        private HDES_IG_WeatherAndTime weatherAndTimeDescriptor;

        [Inject]
        private IEnvironmentService environmentService;

        /// <summary>
        /// Zenject calls this after injection. The atlas is stored from the return value and stored
        /// again when the loader reports it ready through HandleOnAtlasReady.
        /// </summary>
        [Inject]
        public void PostInject()
        {
            atlas = _guiService.GetSpriteAtlas("HUD_IG_Atlas.spriteatlas", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady(Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }

        public override void ShowComponent(object screenData)
        {

        }

        /// <summary>
        /// The descriptor is cast before the first draw because OnEnvConfiguration writes into its
        /// icon images.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            weatherAndTimeDescriptor = (HDES_IG_WeatherAndTime)descriptor;
            OnEnvConfiguration(environmentService.EnvironmentConfig);
            environmentService.OnEnvConfiguration += OnEnvConfiguration;
        }

        /// <summary>
        /// Each weather and daytime value picks a sprite by name from the atlas; a value without a
        /// case leaves that icon unchanged.
        /// </summary>
        private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            switch (environmentConfiguration.CurrentWeather)
            {
                case EnvironmentParams.TWeather.CLOUDY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_CloudsIcon");
                    break;
                case EnvironmentParams.TWeather.HAIL:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_HailIcon");
                    break;
                case EnvironmentParams.TWeather.ICY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_FrostIcon");
                    break;
                case EnvironmentParams.TWeather.RAINY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_RainIcon");
                    break;
                case EnvironmentParams.TWeather.SUNNY:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_SunIcon");
                    break;
                case EnvironmentParams.TWeather.SNOW:
                    weatherAndTimeDescriptor.weatherIcon.sprite = atlas.GetSprite("IG_SnowIcon");
                    break;
                default:
                    break;
            }
            switch (environmentConfiguration.CurrentDaytime)
            {
                case EnvironmentParams.TDaytime.DAWN:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_2");
                    break;
                case EnvironmentParams.TDaytime.DAY:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_1");
                    break;
                case EnvironmentParams.TDaytime.DUSK:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_3");
                    break;
                case EnvironmentParams.TDaytime.NIGHT:
                    weatherAndTimeDescriptor.timeIcon.sprite = atlas.GetSprite("IG_Hour_4");
                    break;
                default:
                    break;
            }
        }

        private void OnDisable()
        {
            environmentService.OnEnvConfiguration -= OnEnvConfiguration;
        }

        /// <summary>
        /// Reattaches to the environment event once the component has been initialized, and
        /// refreshes the icons with the current configuration.
        /// </summary>
        private void OnEnable()
        {
            // Before InitializeComponent the descriptor is null and there is nothing to draw into,
            // so nothing is attached.
            if (weatherAndTimeDescriptor == null)
            {
                return;
            }
            // Removing before adding means enabling never leaves two subscriptions in place.
            environmentService.OnEnvConfiguration -= OnEnvConfiguration;
            environmentService.OnEnvConfiguration += OnEnvConfiguration;
            OnEnvConfiguration(environmentService.EnvironmentConfig);
        }
    }
}
