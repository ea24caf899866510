/*
 * Shows the current time-of-day and weather icons from the environment service. ShowComponent
 * subscribes to configuration changes and immediately applies the current configuration.
 * HideComponent unsubscribes, so the icons track changes only while the component is shown.
 */
using TellaDor.HUD;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;
using EnvironmentParams = TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace TellaDor.HUD
{
    public class HCOM_LSP_WeatherAndDayTime : AbstractHComponent
    {
        private HDES_LSP_WeatherAndDayTime _descriptor;
        
        private IEnvironmentService _environmentService;
        
        [Inject]
        private void Construct(IEnvironmentService environmentService)
        {
            _environmentService = environmentService;
        }
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_LSP_WeatherAndDayTime) ComponentDescriptor;
        }

        public override void ShowComponent(object screenData)
        {
            _environmentService.OnEnvConfiguration += EnvironmentServiceOnOnEnvConfiguration;
            HandleOnDaytime(_environmentService.EnvironmentConfig.CurrentDaytime);
            HandleOnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        private void EnvironmentServiceOnOnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            HandleOnDaytime(environmentConfiguration.CurrentDaytime);
            HandleOnWeather(environmentConfiguration.CurrentWeather);
        }

        /// <summary>
        /// The enum's integer value indexes DayTimeImages, so that array must follow the order of
        /// TDaytime and hold an entry for every value used.
        /// </summary>
        private void HandleOnDaytime(EnvironmentParams.TDaytime value)
        {
            var daytimeIdx = (int)value;
            _descriptor.CurrentDayTimeImage.sprite = _descriptor.DayTimeImages[daytimeIdx];
        }
        /// <summary>
        /// The same indexing rule applies to WeatherImages and TWeather.
        /// </summary>
        private void HandleOnWeather(EnvironmentParams.TWeather value)
        {
            var weatherIdx = (int)value;
            _descriptor.CurrentWeatherImage.sprite = _descriptor.WeatherImages[weatherIdx];
        }
        
        public override void HideComponent()
        {
            _environmentService.OnEnvConfiguration -= EnvironmentServiceOnOnEnvConfiguration;
        }
    }
}
