namespace TellaDor.Services
{
    using TellaDor.Services.EnvironmentService;
    using UnityEngine;

    /// <summary>
    /// The vegetation type of the localization, which picks the baked vegetation package.
    /// </summary>
    [System.Serializable]
    [CreateAssetMenu(fileName = "VegetationLocalizationSetting.asset", menuName = "LocalizationSetting/Vegetation Setting", order = 2000)]
    public class VegetationLocalizationSetting : LocalizationSetting
    {
        /// <summary>
        /// Serialized so the type chosen on the asset in the editor is kept; the property reads and
        /// writes this same field.
        /// </summary>
        [SerializeField] private EnvironmentParams.TVegetation _vegetationType;

        public EnvironmentParams.TVegetation VegetationType
        {
            get
            {
                return _vegetationType;
            }

            set
            {
                _vegetationType = value;
            }
        }
    }
}
