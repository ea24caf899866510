using TellaDor.Services;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The localization data asset of GlobalInstaller (its LocalizationDataSetting): the DEFAULT localization's settings,
    /// each an asset with its default values; the terrain setting has an entry for Testland and Mineland (no texture
    /// arrays: their terrains keep their material); traffic drives on the right.
    /// </summary>
    public static class LocalizationData
    {
        public static LocalizationDataSetting Setting()
        {
            LocalizationDataSetting setting = ScriptableObject.CreateInstance<LocalizationDataSetting>();
            setting.name = "LocalizationDataSetting";
            LocalizationDataModifier localization = setting.GetDataModifier(LocalizationParams.TLocalization.DEFAULT);
            localization.VegetationLocalizationSetting = ScriptableObject.CreateInstance<VegetationLocalizationSetting>();
            localization.TrafficSpeedsSetting = ScriptableObject.CreateInstance<TrafficSpeedsSetting>();
            localization.TerrainSetting = ScriptableObject.CreateInstance<TerrainLocalizationSetting>();
            SceneBuilder.Set(localization.TerrainSetting, "_dataModifiers", new System.Collections.Generic.List<TerrainLocalizationSetting.TerrainDataModifier>
            {
                new TerrainLocalizationSetting.TerrainDataModifier { Scenery = SceneryParams.TScenery.TESTLAND },
                new TerrainLocalizationSetting.TerrainDataModifier { Scenery = SceneryParams.TScenery.MINELAND },
            });
            localization.SpawnPointSetting = ScriptableObject.CreateInstance<CirculationDirectionSetting>();
            localization.SpawnPointSetting.CirculationDirectionType = TellaDor.Services.EnvironmentService.EnvironmentParams.TCirculationDirection.RIGHT;
            return setting;
        }
    }
}
