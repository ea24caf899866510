/*
 * Keeps the override's CurrentDegrees consistent with weather and daytime. A weather change resets
 * CurrentDegrees to that weather's default, and a daytime change sets the daytime hour. Both then
 * add the daytime's degree variation and remember it, so the next daytime change can remove it
 * first. Initialize must run before either Apply, since it caches the daytime modifier they read.
 */
using TellaDor.Configuration;
using System.Collections.Generic;
using UnityEngine;
namespace TellaDor.Services.EnvironmentService
{
    public class EnvironmentManager : EnvironmentBridgeManager
    {
        EnvironmentSetting _environmentSetting;
        DaytimeModifier _daytimeModifier;
        int _currentVariationDegrees;

        public EnvironmentManager(IConfiguration configuration) : base(configuration)
        {
            _configuration = configuration;
        }
        /// <summary>
        /// Loads the environment setting and signals bridge readiness once the scenery service is
        /// ready.
        /// </summary>
        protected override void OnSceneryServiceReady(IService service)
        {
            _environmentSetting = _configuration.GetSetting<EnvironmentSetting>();
            SendBridgeReady();
        }
        public override void Initialize(EnvironmentConfigurationParams environmentService, Transform transform)
        {
            base.Initialize(environmentService, transform);
            _environmentSetting = _configuration.GetSetting<EnvironmentSetting>();

            _environmentSetting.GetModifier(EnvironmentParams.TModifiers.DAYTIME, out IModifierEnvironment modifier);
            _daytimeModifier = (DaytimeModifier)modifier;

            SendBridgeReady();
        }
        /// <summary>
        /// The entry comes from the override's CurrentDaytime, not from the daytime argument.
        /// </summary>
        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            _environmentConfigurationOverride.CurrentDaytimeHour = _daytimeModifier.Dictionary[_environmentConfigurationOverride.CurrentDaytime].DaytimeHour;

            // Removing the previous variation before adding the new one keeps offsets from
            // stacking. For example, default 10 with variation 3 gives 13, and a daytime with
            // variation -2 then gives 13 - 3 - 2 = 8.
            _environmentConfigurationOverride.CurrentDegrees -= _currentVariationDegrees;
            ApplyVariationDegrees();
        }
        public override void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
            _environmentSetting.GetSetting(EnvironmentConditions.TWeatherToTModifers[weather], out EnvironmentModifier weatherModifier);
            _environmentConfigurationOverride.CurrentDegrees = weatherModifier.DefaultDegrees;
            ApplyVariationDegrees();
        }

        void ApplyVariationDegrees()
        {
            _currentVariationDegrees = _daytimeModifier.Dictionary[_environmentConfigurationOverride.CurrentDaytime].VariationDegrees;
            _environmentConfigurationOverride.CurrentDegrees += _currentVariationDegrees;
        }
    }
}
