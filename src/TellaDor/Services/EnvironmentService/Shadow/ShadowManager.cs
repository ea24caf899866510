/*
 * Applies per-daytime shadow quality from a ShadowSetting asset to Unity's global QualitySettings.
 * It also lets callers lengthen shadow distance while inside a tunnel. Apply remembers the last
 * daytime it succeeded with, so ToggleTunnelDistance and OutOfTunnel can reapply that preset after
 * changing the tunnel flag.
 */
using TellaDor.Configuration;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
    public class ShadowManager : EnvironmentBridgeManager, IShadowManager
    {
        private ShadowSetting _shadowSetting;
        /// <summary>
        /// When true, Apply adds the setting's TunnelDistanceMultiplier to the preset distance.
        /// </summary>
        bool usingTunnelDistance;
        /// <summary>
        /// Updated only after a successful lookup; until then it holds the enum's zero value.
        /// </summary>
        EnvironmentParams.TDaytime lastDaytime;

        public ShadowManager(IConfiguration configuration) : base(configuration)
        {
            _configuration = configuration;
        }

        public override void Initialize(EnvironmentConfigurationParams environmentService, Transform transform)
        {
            base.Initialize(environmentService, transform);
            _shadowSetting = _configuration.GetSetting<ShadowSetting>();

            SendBridgeReady();
        }

        protected override void OnSceneryServiceReady(IService service)
        {
            _shadowSetting = _configuration.GetSetting<ShadowSetting>();
            SendBridgeReady();
        }

        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            if (ObjectUtil.IsNull(_shadowSetting))
            {
                Debug.LogWarning("No se ha definido el ShadowSetting");
                return;
            }

            ShadowKey key = new ShadowKey(daytime);
            ShadowValue value;

            if (_shadowSetting.Setting.TryGetValue(key, out value))
            {
                lastDaytime = daytime;
                // The tunnel value is added, not multiplied: a preset distance of 150 with
                // TunnelDistanceMultiplier 50 gives 200.
                QualitySettings.shadowDistance = (usingTunnelDistance) ? value.ShadowDistance + _shadowSetting.TunnelDistanceMultiplier : value.ShadowDistance;
                // These are global engine settings and stay as set until the next successful
                // Apply.
                QualitySettings.shadowCascades = (int)value.ShadowCascades;
                QualitySettings.shadowCascade2Split = value.ShadowCascade2Split;
                QualitySettings.shadowCascade4Split = value.ShadowCascade4Split;
            }
            else
            {
                Debug.LogWarning(string.Format("No se ha encontrado definido el preset de shadow para la siguiente configuración {0}", daytime.ToString()));
            }
        }

        public void ToggleTunnelDistance()
        {
            // Reapplies at once so that the new distance takes effect without waiting for a
            // daytime change.
            usingTunnelDistance = !usingTunnelDistance;
            Apply(lastDaytime);
        }

        public void OutOfTunnel()
        {
            usingTunnelDistance = false;
            // Forces tunnel mode off, whatever its current state, and restores the plain preset
            // distance.
            Apply(lastDaytime);
        }
    }
}
