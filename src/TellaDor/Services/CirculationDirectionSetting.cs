/*
 * A project asset, created from the editor's asset menu, holding one circulation direction value
 * that is read and replaced through CirculationDirectionType.
 */
namespace TellaDor.Services
{
    using TellaDor.Services.EnvironmentService;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "CirculationDirectionSetting.asset", menuName = "LocalizationSetting/CirculationDirection Setting", order = 2000)]
    public class CirculationDirectionSetting : LocalizationSetting
    {
        /// <summary>
        /// Serialized so the chosen direction is saved in the asset; the property below reads and
        /// writes this same field.
        /// </summary>
        [SerializeField] private EnvironmentParams.TCirculationDirection _type;

        public EnvironmentParams.TCirculationDirection CirculationDirectionType
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }

        public T GetSetting<T>() where T : ScriptableObject
        {
            return default;
        }
    }
}
