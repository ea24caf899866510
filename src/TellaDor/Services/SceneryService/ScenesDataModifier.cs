/*
 * Serializable bundle holding at most one asset of each scenery setting type for one scenery key
 * in ScenesDataSetting. The properties expose the assets for editing. GetScenerySetting picks one
 * by type: it tests the fields in a fixed order and returns the first whose runtime type is T or
 * derives from it. Unassigned fields fail the type test and are skipped, so they never stop the
 * search.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable]
    public class ScenesDataModifier
    {
        /// <summary>
        /// A new modifier, as ScenesDataSetting creates them, has every field unassigned;
        /// SceneryService then falls back to DEFAULT's asset for any type left empty.
        /// </summary>
        [SerializeField]
        private BasicScenerySetting _basicScenerySetting;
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
        private CameraScenerySetting _cameraScenerySetting;
        [SerializeField]
        private MinimapSetting _minimapSetting;
        [SerializeField]
        private SpawnPointSetting _spawnPointSetting;
        public BasicScenerySetting BasicScenerySetting
        {
            get => _basicScenerySetting;
            set => _basicScenerySetting = value;
        }
        
        public EnvironmentService.EnvironmentSetting EnvSetting
        {
            get => _envSetting;
            set => _envSetting = value;
        }

        public TrafficSetting TrafficSetting
        {
            get => _trafficSetting;
            set => _trafficSetting = value;
        }

        public EnvironmentService.EnviroSkySetting EnviroSkySettings
        {
            get => _enviroSkySettings;
            set => _enviroSkySettings = value;
        }

        public EnvironmentService.PostProcessing.PostProcessingSetting PostProcessingSetting
        {
            get => _postProcessingSetting;
            set => _postProcessingSetting = value;
        }

        public EnvironmentService.Shadow.ShadowSetting ShadowSetting
        {
            get => _shadowSetting;
            set => _shadowSetting = value;
        }

        public VegetationSetting VegetationSetting
        {
            get => _vegetationSetting;
            set => _vegetationSetting = value;
        }
        
        public CameraScenerySetting CameraScenerySetting
        {
            get => _cameraScenerySetting;
            set => _cameraScenerySetting = value;
        }

        public MinimapSetting MinimapSetting
        {
            get => _minimapSetting;
            set => _minimapSetting = value;
        }
        
        public SpawnPointSetting SpawnPointSetting
        {
            get => _spawnPointSetting;
            set => _spawnPointSetting = value;
        }

        /// <summary>
        /// Because the test accepts subclasses, asking for a shared base type returns the first
        /// assigned field in this order. Example: T = ScenerySetting with _basicScenerySetting
        /// unassigned and _envSetting assigned yields _envSetting.
        /// </summary>
        public T GetScenerySetting<T>() where T : ScriptableObject
        {
            if (_basicScenerySetting is T)
            {
                return _basicScenerySetting as T;
            }
            if (_envSetting is T)
            {
                return _envSetting as T;
            }
            if (_enviroSkySettings is T)
            {
                return _enviroSkySettings as T;
            }
            // Traffic is tested after EnviroSky although declared before it; the order decides the
            // result only when more than one field matches T.
            if (_trafficSetting is T)
            {
                return _trafficSetting as T;
            }
            if (_postProcessingSetting is T)
            {
                return _postProcessingSetting as T;
            }
            if (_shadowSetting is T)
            {
                return _shadowSetting as T;
            }
            if (_vegetationSetting is T)
            {
                return _vegetationSetting as T;
            }
            if (_cameraScenerySetting is T)
            {
                return _cameraScenerySetting as T;
            }
            if (_minimapSetting is T)
            {
                return _minimapSetting as T;
            }
            
            if (_spawnPointSetting is T)
            {
                return _spawnPointSetting as T;
            }

            // Null when no field matches, which SceneryService treats as a missing setting.
            return default(T);
        }
    }
}
