/*
 * Swaps between two sets of lights as the volume is entered or left. Inside, inLights are on and
 * outLights are off. Outside, inLights are off and outLights are on in every daytime except DAY.
 * Environment events store the daytime and, while outside, apply the outside state again, so
 * outLights follow daytime changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Services.EnvironmentService;

namespace Core.CullingSystem.Behaviours{
	public class LightsVolumeBehaviour: BaseVolumeBehaviour {
        public List<Light> inLights;
        public List<Light> outLights;

        private EnvironmentParams.TDaytime _currentDaytime;

        [Inject]
        private IEnvironmentService _environmentService;

        protected override void Initialize()
        {
            _environmentService.OnEnvConfiguration += OnEnvConfiguration;
        }

        private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            _currentDaytime = environmentConfiguration.CurrentDaytime;
            // Inside, outLights are off whatever the daytime, so only the outside state needs
            // refreshing.
            if (!IsInsideVolume) {
                SetOutsideBehaviour();
            }
        }

        public override void SetInsideBehaviour()
        {
            base.SetInsideBehaviour();

            foreach (Light light in inLights) { 
                // Entries that are null, or destroyed Unity objects that compare equal to null,
                // are skipped.
                if (light != null) {
                    light.enabled = true;
                }
            }

            foreach (Light light in outLights) { 
                if (light != null) {
                    light.enabled = false;
                }
            }
        }

        public override void SetOutsideBehaviour()
        {
            base.SetOutsideBehaviour();

            foreach (Light light in inLights) { 
                if (light != null) {
                    light.enabled = false;
                }
            }

            foreach (Light light in outLights) { 
                if (light != null) {
                    // Example: NIGHT gives true and DAY gives false. Until the first environment
                    // event, _currentDaytime holds the enum's default value.
                    light.enabled = _currentDaytime != EnvironmentParams.TDaytime.DAY;
                }
            }
        }

        public override void Destroy()
        {
            _environmentService.OnEnvConfiguration -= OnEnvConfiguration;
        }
    }
}
