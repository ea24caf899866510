/*
 * Chooses the active scenery from the exercise's SCENARIO parameter and assembles its settings
 * from ScenesDataSetting. InitializeInScene resolves the scenery name first. Then, for each
 * setting type, it stores a merged copy (DEFAULT values overlaid with the scenery's non-null
 * fields) in a type-keyed dictionary for GetSetting, while the configuration settings receive the
 * scenery's own asset whole, or DEFAULT's when it has none. It then writes the configuration,
 * constructs the water and terrain managers and raises OnServiceReady; FinalizeInScene drops the
 * dictionary, after which GetSetting warns and returns default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TellaDor.Configuration;
using TellaDor.Services.SceneryService.DynamicWater;
using TellaDor.Services.scene.Terrain;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.SceneryService
{
    public class SceneryService : AbstractService, ISceneryService, IConfigurationSettingsWritter
    {
        private const string LogTag = "SceneryService";
        /// <summary>
        /// Keyed by the setting's exact type; each type can be added once, since Dictionary.Add
        /// throws on a repeated key.
        /// </summary>
        private Dictionary<System.Type, ISettings> _dictionary = new Dictionary<System.Type, ISettings>();

        [Inject]
        private IContextService _contextService;

        [Inject]
        private IConfigurationWritable _configurationWritable;

        [Inject]
        private ILocalizationService _localizationService;

        [Inject]
        private ScenesDataSetting _scenesDataSetting;

        private IConfigurationSettings _configurationSettings;

        private const string Default = "DEFAULT";

        /// <summary>
        /// Uppercased scenario name, or DEFAULT when the parameter is absent or names no TScenery
        /// member.
        /// </summary>
        private string _scenery;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        
        public SceneryService(ServiceHelper serviceHelper) : base(serviceHelper) { }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _configurationSettings = new ConfigurationSettings();

            // Must run before FillScenerySettings and LoadManagers, which both read _scenery.
            GetScenary();
            // A fresh dictionary lets a repeated initialization, or one after FinalizeInScene
            // nulled it, add every type again without duplicate-key errors.
            _dictionary = new Dictionary<System.Type, ISettings>();
            FillScenerySettings();
            Write(_configurationSettings);
            LoadManagers();

            IsServiceReady = true;

            
            OnServiceReady?.Invoke(this);
        }

        private void LoadManagers()
        {
            // Both managers are constructed here and not kept in any field of this service.
            new DynamicWaterManager(_configurationSettings);
            new TerrainManager(_localizationService, _scenery);
        }
        
        public void FinalizeInScene()
        {
            _dictionary.Clear();
            _dictionary = null;
        }

        public void OnExerciseEndInScene()
        {

        }

        public T GetSetting<T>()
        {
            var type = typeof(T);
            // After FinalizeInScene the dictionary is null, so this branch also covers calls made
            // after shutdown; callers then get null for reference types.
            if (_dictionary == null || _dictionary.ContainsKey(type) == false)
            {
                Debug.LogWarning(string.Format("{0} No existe setting definido para {1}", LogTag, type));
                return default(T);
            }
            return (T)_dictionary[type];
        }

        public void Write(IConfigurationSettings configurationSettings)
        {
            _configurationWritable.Write(this, configurationSettings);
        }


        private void GetScenary()
        {
            // The name passes only if its uppercase form equals an enum name exactly; a missing
            // parameter leaves _scenery null, which the ?. in the warning tolerates.
            if (!_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out _scenery) || !System.Enum.GetNames(typeof(SceneryParams.TScenery)).Contains(_scenery.ToUpper()))
            {
                Debug.LogWarning("SceneryService No existe " + _scenery?.ToUpper() + " por lo tanto se establece escenario DEFAULT");
                _scenery = Default;
            }
            else
            {
                _scenery = _scenery.ToUpper();
            }
        }



        #region Configure

        private void ConfigSetting<T>() where T : ScenerySetting
        {
            // The UnityEngine.Object bool conversion treats a null or destroyed asset as absent.
            var settingDefault = _scenesDataSetting.GetSetting<T>(Default);
            if (!settingDefault)
            {
                Debug.LogWarning(string.Format("{0} No existe {1} default ", LogTag, typeof(T)));
            }
            else
            {
                _dictionary.Add(typeof(T), settingDefault);
            }

            // With no scenery override to apply, the dictionary keeps the DEFAULT asset itself.
            if (_scenery == Default) return;
            var settingOveride = _scenesDataSetting.GetSetting<T>(_scenery);

            ConfigureSetting(settingDefault, settingOveride);
        }


        private void ConfigureSetting<T>(T setting, T settingOverride) where T : ScenerySetting
        {
            // Without an override, the DEFAULT entry, if any, stays in the dictionary unchanged.
            if (!settingOverride)
            {
                Debug.LogWarning(string.Format("{0} No existe {1} para la configuracion {2}", LogTag, typeof(T),
                    _scenery));
                return;
            }
            // The key exists only when ConfigSetting found a DEFAULT asset; otherwise the override
            // asset is stored as it is, without merging.
            if (_dictionary.ContainsKey(typeof(T)))
            {
                _dictionary[typeof(T)] = OverrideSetting(setting, settingOverride);
            }
            else
            {
                _dictionary.Add(typeof(T), settingOverride);
            }
        }

        /// <summary>
        /// Merges by position: field i of the override is copied onto field i of a fresh copy of
        /// the default, so both objects must list their fields in the same order. Value-type fields
        /// are never null and always take the override's value; only null references keep the
        /// default's. Example: default Near 0.2 and override Near 0.5 give 0.5 in the copy.
        /// </summary>
        private T OverrideSetting<T>(T settingDefault, T settingToOverride) where T : ScriptableObject
        {
            // Working on an instantiated copy leaves the DEFAULT asset itself unmodified.
            T setting = GameObject.Instantiate(settingDefault);

            FieldInfo[] settingInfo = setting.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            FieldInfo[] settingOverrideInfo = settingToOverride.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            for (var i = 0; i < settingInfo.Length; i++)
            {
                var v = settingOverrideInfo[i].GetValue(settingToOverride);
                if (v != null){
                    settingInfo[i].SetValue(setting, v);
                }
            }
            return setting;
        }
        
        #endregion 

        
        private void FillScenerySettings()
        {
            // Each type appears once; listing one twice would make ConfigSetting's Dictionary.Add
            // throw.
            AddFilteredSetting<BasicScenerySetting>();
            AddFilteredSetting<EnvironmentService.EnvironmentSetting>();
            AddFilteredSetting<EnvironmentService.EnviroSkySetting>();
            AddFilteredSetting<TrafficSetting>();
            AddFilteredSetting<EnvironmentService.PostProcessing.PostProcessingSetting>();
            AddFilteredSetting<EnvironmentService.Shadow.ShadowSetting>();
            AddFilteredSetting<VegetationSetting>();
            AddFilteredSetting<CameraScenerySetting>();
            AddFilteredSetting<MinimapSetting>();
            AddFilteredSetting<SpawnPointSetting>();
        }
        
        /// <summary>
        /// Takes the whole setting for the current scenery when it has one; otherwise it takes
        /// DEFAULT's. Fields are not merged into the published setting; the merged copy is kept
        /// for GetSetting.
        /// </summary>
        private void AddFilteredSetting<T>() where T : ScenerySetting
        {
            ConfigSetting<T>();
            // When the scenery is DEFAULT this finds the same asset as the fallback below.
            var settingFilter = _scenesDataSetting.GetSetting<T>(_scenery);
            if (settingFilter)
            {
                _configurationSettings.SetSetting(settingFilter);
                return;
            }
            
            var settingDefault = _scenesDataSetting.GetSetting<T>(Default);
            if (settingDefault)
            {
                _configurationSettings.SetSetting(settingDefault);
            }
        }
    }
}
