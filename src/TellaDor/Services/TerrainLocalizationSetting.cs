namespace TellaDor.Services
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The terrain texture arrays of the localization, one entry per scenario.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "TerrainLocalizationSetting.asset", menuName = "LocalizationSetting/Terrain Setting", order = 2000)]
    public class TerrainLocalizationSetting : LocalizationSetting
    {
        /// <summary>
        /// The albedo and normal texture arrays the terrains of a scenario use; either may be
        /// left empty.
        /// </summary>
        [System.Serializable]
        public class TerrainDataModifier
        {
            public SceneryParams.TScenery Scenery;
            public Texture2DArray Texture2DArrayAlbedo;
            public Texture2DArray Texture2DArrayNormal;
        }

        [SerializeField] private List<TerrainDataModifier> _dataModifiers = new List<TerrainDataModifier>();

        /// <summary>
        /// The first entry for the scenario, or null when it has none.
        /// </summary>
        public TerrainDataModifier GetDataModifier(SceneryParams.TScenery scenery)
        {
            foreach (TerrainDataModifier modifier in _dataModifiers)
            {
                if (modifier.Scenery == scenery)
                {
                    return modifier;
                }
            }

            return null;
        }
    }
}
