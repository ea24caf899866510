/*
 * Switches a group of lights and volumetric beam objects on or off together, based on both the
 * distance level and the daytime. They are on when the daytime modifier's ArtificialLight for the
 * current daytime is exactly 1 or keepActiveOnDay is set, and the level is at or closer than
 * maxVisibleDistance. Each distance callback records its level in _prevLodLevel through
 * ShouldBeOn. When the environment service reports a new daytime, that stored level is evaluated
 * again. Initialize has to run first, because ShouldBeOn reads _daytimeModifier.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Services.EnvironmentService;
using VLB;
using TellaDor.Configuration;

namespace Core.CullingSystem.Behaviours
{

    [Serializable]
    public class LightCullingBehaviour : BaseCullingBehaviour
    {
        public bool keepActiveOnDay = false;
        public List<GameObject> lightBeams;
        public List<Light> lights;

        private EnvironmentParams.TDaytime _currentDaytime;
        private LodLevel _prevLodLevel;

        [Inject]
        private IEnvironmentService _environmentService;

        [Inject]
        private IConfiguration _configuration;

        private EnvironmentSetting _envSetting;
        private DaytimeModifier _daytimeModifier;

        protected override void Initialize()
        {
            // Lights come from the children only when IsSetted is false; otherwise the assigned
            // list is kept. Beams are always collected again from children that have a
            // VolumetricLightBeamSD.
            if(!IsSetted) lights = GetComponentsInChildren<Light>().ToList();
            lightBeams = GetComponentsInChildren<VolumetricLightBeamSD>().Select(vl => vl.gameObject).ToList();

            _environmentService.OnEnvConfiguration += OnEnvConfiguration;

            _envSetting = _configuration.GetSetting<EnvironmentSetting>();

            if (
                _envSetting.GetModifier(EnvironmentParams.TModifiers.DAYTIME, out IModifierEnvironment modifier))
            {
                // The as cast gives null if the DAYTIME modifier is not a DaytimeModifier.
                _daytimeModifier = modifier as DaytimeModifier;
            }
        }

        private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            _currentDaytime = environmentConfiguration.CurrentDaytime;
            // Uses the last recorded level, so a daytime change takes effect right away instead of
            // waiting for the next distance callback.
            SetEnabled(ShouldBeOn(_prevLodLevel));
        }

        public override void SetInvisibleBehaviour()
        {
            base.SetInvisibleBehaviour();
            // ShouldBeOn also stores LodLevel.Invalid as the previous level, so a later daytime
            // change is judged against Invalid rather than the last real distance.
            SetEnabled(ShouldBeOn(LodLevel.Invalid));
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.VeryNear));
        }

        public override void SetNearDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.Near));
        }

        public override void SetMidNearDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.MidNear));
        }

        public override void SetMidDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.Mid));
        }

        public override void SetMidFarDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.MidFar));
        }

        public override void SetFarDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.Far));
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.VeryFar));
        }

        private bool ShouldBeOn(LodLevel currentLodLevel)
        {
            // Storing the level here is a side effect that OnEnvConfiguration relies on. Example:
            // with keepActiveOnDay false and ArtificialLight 0.5, the result is false at any
            // level. With ArtificialLight 1, the level alone decides, through IsCloserOrEqual.
            this._prevLodLevel = currentLodLevel;
            return  (_daytimeModifier.Dictionary[_currentDaytime].ArtificialLight == 1f || keepActiveOnDay) && CullingUtils.IsCloserOrEqual(currentLodLevel, this.maxVisibleDistance);
        }

        private void SetEnabled(bool enabled)
        {
            if (!HasToUpdate(enabled)) return;
            foreach (Light light in lights)
            {
                light.enabled = enabled;
            }

            foreach (GameObject gameObject in lightBeams)
            {
                gameObject.SetActive(enabled);
            }
        }

        private bool HasToUpdate(bool newState)
        {
            // Only the first light is sampled as the state of the whole group. With no lights,
            // this returns false, so the beams are never toggled either.
            return lights.Count > 0 && lights[0].enabled != newState;
        }

        public override void Destroy()
        {
            // Unsubscribing stops the service from calling back into a destroyed component; the
            // lists are then emptied and dropped.
            if (_environmentService != null)
            {
                _environmentService.OnEnvConfiguration -= OnEnvConfiguration;
            }

            if(lightBeams != null)
            {
                lightBeams.Clear();
                lightBeams = null;
            }

            if (lights != null)
            {
                lights.Clear();
                lights = null;
            }
        }
    }
}
