/*
 * Drives scene post-processing for the environment bridge. It reads an enable flag and a
 * PostProcessingSetting asset from configuration. On each Apply it instantiates profile objects,
 * either a single shared profile once or a fresh set for the current daytime. Initialize and
 * OnSceneryServiceReady both load the setting and signal the bridge as ready. Apply does nothing
 * unless the flag read in Initialize is true, and every instance created is tracked in one list
 * that SetActive switches as a group.
 */
using TellaDor.Configuration;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    public class PostProcessingManager : EnvironmentBridgeManager
    {
        private PostProcessingSetting _postProcessingSetting;
        /// <summary>
        /// Set only in Initialize; it stays false when the configuration key is missing, and that
        /// blocks Apply entirely.
        /// </summary>
        private bool _postProcessingEnabled;
        /// <summary>
        /// Scene instances created by this manager; ByDaytime destroys them before it creates
        /// replacements.
        /// </summary>
        private List<GameObject> _currentPostProcessProfiles = new List<GameObject>();

        public PostProcessingManager(IConfiguration configuration) : base(configuration)
        {
            _configuration = configuration;
        }

        public override void Initialize(EnvironmentConfigurationParams environmentService, Transform transform)
        {
            base.Initialize(environmentService, transform);

            // The setting is loaded here only when the key exists and reads true.
            if (_configuration.TryGetValue("Configuration_PostProEnabled", out _postProcessingEnabled) && _postProcessingEnabled)
            {
                _postProcessingSetting = _configuration.GetSetting<PostProcessingSetting>();
            }

            SendBridgeReady();
        }

        protected override void OnSceneryServiceReady(IService service)
        {
            // Reloads the setting whatever the enable flag says; Apply still checks that flag
            // before using it.
            _postProcessingSetting = _configuration.GetSetting<PostProcessingSetting>();
            SendBridgeReady();
        }

        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            if (!_postProcessingEnabled)
            {
                return;
            }

            // Stops when no setting asset was obtained from configuration.
            if (!_postProcessingSetting)
            {
                Debug.LogWarning("No se ha definido PostProcessingSetting o no se encuentra habilid");
                return;
            }

            switch (_postProcessingSetting.PostProcessingBy)
            {
                case PostProcessingSetting.PostProcessingType.COMMON: ByCommon(); break;
                case PostProcessingSetting.PostProcessingType.DAYTIME: ByDaytime(daytime); break;
            }
        }

        /// <summary>
        /// Instantiates the shared profile on the first call only. Later calls return early while
        /// the list holds anything, so the shared instance persists across daytime changes.
        /// </summary>
        private void ByCommon()
        {
            if (_currentPostProcessProfiles.Count > 0)
            {
                return;
            }

            _currentPostProcessProfiles.Add(UnityEngine.Object.Instantiate(_postProcessingSetting.CommonPostProcessingProfile));
        }

        private void ByDaytime(EnvironmentParams.TDaytime daytime)
        {
            // The previous daytime's instances are destroyed and forgotten first, so at most one
            // set exists at a time. If no preset is found, the scene is left with none.
            foreach (GameObject post in _currentPostProcessProfiles)
            {
                UnityEngine.Object.Destroy(post);
            }
            _currentPostProcessProfiles.Clear();

            // A fresh key matches the stored one because the setting's dictionary compares keys by
            // Daytime only.
            PostProcessingKey currentKey = new PostProcessingKey(daytime);
            PostProcessingModifier currentValue;

            if (_postProcessingSetting.Setting.TryGetValue(currentKey, out currentValue))
            {
                // Each of the three slots is optional and an empty slot is skipped, so the list
                // ends up with zero to three instances.
                if (currentValue.MainPostProcessingProfile != null)
                {
                    _currentPostProcessProfiles.Add(UnityEngine.Object.Instantiate(currentValue.MainPostProcessingProfile));
                }

                if (currentValue.RearviewPostProcessingProfile != null)
                {
                    _currentPostProcessProfiles.Add(UnityEngine.Object.Instantiate(currentValue.RearviewPostProcessingProfile));
                }

                if (currentValue.PassengerPostProcessingProfile != null)
                {
                    _currentPostProcessProfiles.Add(UnityEngine.Object.Instantiate(currentValue.PassengerPostProcessingProfile));
                }
            }
            else
            {
                Debug.LogWarning("No se ha encontrado definido el preset de postProcessing para la siguiente configuración " + daytime.ToString());
            }
        }

        /// <summary>
        /// Affects only the instances currently tracked; objects created by a later Apply keep the
        /// active state they were instantiated with.
        /// </summary>
        public override void SetActive(bool isOn)
        {
            foreach (GameObject post in _currentPostProcessProfiles)
            {
                post.SetActive(isOn);
            }
        }
    }
}
