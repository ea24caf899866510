using TellaDor.Services;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The localization data asset of GlobalInstaller (its LocalizationDataSetting): the DEFAULT localization's settings,
    /// each an asset with its default values; traffic drives on the right.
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
            localization.SpawnPointSetting = ScriptableObject.CreateInstance<CirculationDirectionSetting>();
            localization.SpawnPointSetting.CirculationDirectionType = TellaDor.Services.EnvironmentService.EnvironmentParams.TCirculationDirection.RIGHT;
            return setting;
        }
    }
}
