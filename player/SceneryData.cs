using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.EnvironmentService.PostProcessing;
using TellaDor.Services.EnvironmentService.Shadow;
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The scenery data asset of SceneryServiceInstaller (its ScenesData): the DEFAULT scenery's settings, each an asset
    /// with its default values (the environment setting with a preset of each modifier type, the traffic setting all Focus cars, the sky setting with an Enviro weather preset for each
    /// weather and intensity), and its spawn points for either circulation direction: one zone (index 1, the exercise
    /// templates' default SPAWN_POINT) with one spawn point at the origin of the ground. Testland and Mineland take
    /// DEFAULT's settings but their spawn points, laid out alike, where their vehicles may spawn (the truck and the bus
    /// in Testland, the wheel loader in Mineland).
    /// </summary>
    public static class SceneryData
    {
        public static ScenesDataSetting Setting()
        {
            ScenesDataSetting setting = ScriptableObject.CreateInstance<ScenesDataSetting>();
            setting.name = "ScenesDataSetting";
            ScenesDataModifier scenery = setting.Setting[new ScenesDataKey(SceneryParams.TScenery.DEFAULT)];
            scenery.BasicScenerySetting = ScriptableObject.CreateInstance<BasicScenerySetting>();
            scenery.BasicScenerySetting.allowedGrounds = new PhysicMaterial[0];
            scenery.EnvSetting = ScriptableObject.CreateInstance<EnvironmentSetting>();
            foreach (System.Type type in typeof(ModifierEnvironment).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ModifierEnvironment)) && !t.IsAbstract))
            {
                ModifierEnvironment preset = SceneBuilder.Serialized((ModifierEnvironment)ScriptableObject.CreateInstance(type));
                scenery.EnvSetting.Setting[preset.ModifierType] = new EnvironmentModifier { ModifierEnvironment = preset };
            }

            scenery.TrafficSetting = ScriptableObject.CreateInstance<TrafficSetting>();
            scenery.TrafficSetting.VehiclesIds.Add(new TrafficSetting.AIVehicleProportion { Id = VehicleFactory.TrafficVehicleInfo.Id.Focus, Proportion = 100 });
            scenery.EnviroSkySettings = ScriptableObject.CreateInstance<EnviroSkySetting>();
            foreach (KeyValuePair<WeatherIntensityKey, EnviroSkyModifier> weather in scenery.EnviroSkySettings.Setting)
            {
                weather.Value.WeatherPreset = ScriptableObject.CreateInstance<EnviroWeatherPreset>();
                weather.Value.WeatherPreset.Name = weather.Key.Id;
            }

            scenery.PostProcessingSetting = ScriptableObject.CreateInstance<PostProcessingSetting>();
            scenery.ShadowSetting = ScriptableObject.CreateInstance<ShadowSetting>();
            scenery.VegetationSetting = ScriptableObject.CreateInstance<VegetationSetting>();
            scenery.CameraScenerySetting = ScriptableObject.CreateInstance<CameraScenerySetting>();
            // The cameras' cull distance of each layer (0: the far plane's), in clear and low visibility.
            scenery.CameraScenerySetting.CullDistances = ScriptableObject.CreateInstance<LogicCameraLayerCullDistanceScriptable>();
            scenery.CameraScenerySetting.CullDistances.cullDistances = new float[32];
            scenery.CameraScenerySetting.LowVisibilityCullDistances = scenery.CameraScenerySetting.CullDistances;
            scenery.MinimapSetting = ScriptableObject.CreateInstance<MinimapSetting>();

            scenery.SpawnPointSetting = SpawnPoints();
            setting.Setting[new ScenesDataKey(SceneryParams.TScenery.TESTLAND)].SpawnPointSetting = SpawnPoints(VehicleData.TruckMenuKey, Passengers.BusMenuKey);
            setting.Setting[new ScenesDataKey(SceneryParams.TScenery.MINELAND)].SpawnPointSetting = SpawnPoints(Mining.LoaderMenuKey);
            return setting;
        }

        private static SpawnPointSetting SpawnPoints(params string[] vehicles)
        {
            SpawnPointSetting spawnPoints = ScriptableObject.CreateInstance<SpawnPointSetting>();
            GameObject prefab = Resources.BuildPrefab(() => BuildSpawnPoints(vehicles));
            List<SpawnPointSetting.SpawnPointPackageSetting> packages = new List<SpawnPointSetting.SpawnPointPackageSetting>();
            foreach (EnvironmentParams.TCirculationDirection direction in new[] { EnvironmentParams.TCirculationDirection.RIGHT, EnvironmentParams.TCirculationDirection.LEFT })
            {
                packages.Add(new SpawnPointSetting.SpawnPointPackageSetting { Name = direction.ToString(), CirculationDirectionType = direction, SpawnPointPrefab = prefab });
            }

            SceneBuilder.Set(spawnPoints, "_spawnPointSettings", packages);
            return spawnPoints;
        }

        private static GameObject BuildSpawnPoints(string[] vehicles)
        {
            GameObject root = new GameObject("SpawnPoints");
            GameObject zone = new GameObject("SpawnZone1");
            zone.transform.SetParent(root.transform);
            zone.AddComponent<SpawnZoneDescriptor>().spawnPointIndex = 1;
            GameObject point = new GameObject("SpawnPoint");
            point.transform.SetParent(zone.transform);
            point.transform.position = new Vector3(0f, 1f, 0f);
            point.AddComponent<SpawnPointDescriptor>().vehicles = vehicles.Select(v => new SpawnPointDescriptor.VehicleIsSpawnable(v, true)).ToList();
            return root;
        }
    }
}
