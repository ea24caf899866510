/*
 * Entry of the obsolete ScenesData table: a (scenery, localization) name pair and the setting
 * assets stored for it. Equality compares both names, which ScenesData's removal relies on.
 * GetSetting returns the first assigned field whose type is T or derives from it.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    public class ScenesLocalizedData
    {
        [SerializeField]
        public string scenary;
        [SerializeField]
        public string localization;

        [SerializeField]
        private EnvironmentService.EnvironmentSetting _envSetting;
        [SerializeField]
        private TrafficSetting _trafficSetting;
        [SerializeField]
        private EnvironmentService.EnviroSkySetting _enviroSkySettings;
        [SerializeField]
        private EnvironmentService.PostProcessing.PostProcessingSetting _postProcessingSetting;
        [SerializeField]
        private EnvironmentService.Shadow.ShadowSetting _shadowSetting;
        [SerializeField]
        private VegetationSetting _vegetationSetting;
        [SerializeField]
        private MinimapSetting _minimapSetting;

        public ScenesLocalizedData(string scenary, string localization)
        {
            this.scenary = scenary;
            this.localization = localization;
        }

        #region Override Methods

        public override bool Equals(System.Object obj)
        {
            ScenesLocalizedData otherObj = obj as ScenesLocalizedData;

            // string.Equals compares ordinally, so both names must match exactly, case included.
            return this.scenary.Equals(otherObj.scenary) && this.localization.Equals(otherObj.localization);
        }

        #endregion

        /// <summary>
        /// Tests fields in this order: environment, EnviroSky, traffic, post-processing, minimap,
        /// shadow, vegetation; unassigned fields are skipped and no match returns null. Unlike
        /// ScenesDataModifier it holds no basic, camera or spawn point setting.
        /// </summary>
        public T GetSetting<T>() where T : ScriptableObject
        {
            if (_envSetting is T)
            {
                return _envSetting as T;
            }
            if (_enviroSkySettings is T)
            {
                return _enviroSkySettings as T;
            }
            if (_trafficSetting is T)
            {
                return _trafficSetting as T;
            }
            if (_postProcessingSetting is T)
            {
                return _postProcessingSetting as T;
            }
            if (_minimapSetting is T)
            {
                return _minimapSetting as T;
            }
            if (_shadowSetting is T)
            {
                return _shadowSetting as T;
            }
            if (_vegetationSetting is T)
            {
                return _vegetationSetting as T;
            }

            return default(T);
        }
    }
}
