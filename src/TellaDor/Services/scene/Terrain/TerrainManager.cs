/*
 * On construction, applies the current localization's terrain texture arrays to every tagged
 * terrain. It reads TerrainLocalizationSetting, parses the scenery name into
 * SceneryParams.TScenery and asks for that scenery's data modifier. If either the setting or the
 * modifier is missing, it logs a warning and changes nothing.
 */
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.scene.Terrain
{
    public class TerrainManager
    {
        public TerrainManager
           (ILocalizationService localizationService, string scenery)
        {
            var setting =
               localizationService.GetSetting<TerrainLocalizationSetting>();
            if (setting == null)
            {
                Debug.LogWarning(
                   "No se ha definido setting para esta localizacion");
                return;
            }

            // Enum.Parse throws ArgumentException when the name matches no TScenery member.
            SceneryParams.TScenery escenary =
               (SceneryParams.TScenery)System.Enum.Parse
                  (typeof(SceneryParams.TScenery), scenery);

            var value = setting.GetDataModifier(escenary);
            if (value == null)
            {
                Debug.LogWarning(string.Format
                   ("No se ha definido setting para este escenario {0}",
                      escenary));
                return;
            }


            // Takes the GameObjects tagged Terrain and skips any without a Terrain component.
            foreach (UnityEngine.Terrain terrain in GameObject
                        .FindGameObjectsWithTag("Terrain")
                        .ToList()
                        .Select(r => r.GetComponent<UnityEngine.Terrain>())
                        .Where(g => g != null)
                        .ToList())
            {
                // Each texture is set only when it is assigned, so a modifier with just an albedo
                // array leaves the material's normal array unchanged.
                if (value.Texture2DArrayAlbedo)
                {
                    terrain.materialTemplate.SetTexture(
                       "_Texture_Array_Albedo", value.Texture2DArrayAlbedo);
                }

                if (value.Texture2DArrayNormal)
                {
                    terrain.materialTemplate.SetTexture(
                       "_Texture_Array_Normal", value.Texture2DArrayNormal);
                }
            }
        }
    }
}
