/*
 * When the scenery setting reports a lake, moves the GameObject of every active DynamicWater found
 * at construction into the scene named SimulationScene. Otherwise it does nothing.
 */
using LostPolygon.DynamicWaterSystem;
using TellaDor.Configuration;
using UnityEngine.SceneManagement;

namespace TellaDor.Services.SceneryService.DynamicWater
{
    public class DynamicWaterManager
    {
        public DynamicWaterManager(IConfigurationSettings configurationSettings)
        {
            if (configurationSettings.GetSetting<BasicScenerySetting>().SceneryHasLake)
            {
                LostPolygon.DynamicWaterSystem.DynamicWater[] waters = UnityEngine.Object.FindObjectsOfType<LostPolygon.DynamicWaterSystem.DynamicWater>();
                
                foreach (var water in waters)
                {
                    // The target scene must be loaded for the move to succeed.
                    SceneManager.MoveGameObjectToScene
                        (water.gameObject,SceneManager.GetSceneByName("SimulationScene"));
                }
            }
        }
    }
}
