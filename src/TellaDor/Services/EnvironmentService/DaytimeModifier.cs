/*
 * Holds per-daytime environment presets as a ScriptableObject asset. It stores one selected
 * TDaytime and a dictionary that maps each TDaytime to a Sets record of hour, artificial-light
 * level and degree variation. The constructor fixes the type to DAYTIME and seeds one empty Sets
 * for each daytime value, so every slot exists before it is edited. Callers read the current slot
 * through Daytime and its values through Dictionary.
 */
using Assets.tellador.CommonTools.Utils;
using System;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// CreateAssetMenu lets editors create new assets of this type from the editor's Create menu
    /// under "Daytime Modifier".
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "DaytimeModifier.asset", menuName = "Daytime Modifier", order = 2000)]
    public class DaytimeModifier : ModifierEnvironment
    {
        [SerializeField] EnvironmentParams.TDaytime _daytime;

        [SerializeField] SerializeDictionaryDaytime _dictionary = new SerializeDictionaryDaytime();


        /// <summary>
        /// Adds nothing to SerializeDictionary; it only fixes the generic key and value types.
        /// </summary>
        [Serializable]
        public class SerializeDictionaryDaytime : SerializeDictionary<EnvironmentParams.TDaytime, Sets>
        {
        }

        [Serializable]
        public class Sets
        {
            [SerializeField]
            [Tooltip("Momento del dia del preset de environment")]
            private float _daytimeHour;

            [SerializeField]
            [Tooltip("Activa la propiedad de los shaders de autoiluminado")]
            [Range(0, 1)]
            private float _artificialLight;

            [SerializeField]
            [Tooltip("Variación de grados dependiendo del momento del día con respecto al clima")]
            private int _variationDegrees;


            public float DaytimeHour { get => _daytimeHour; set => _daytimeHour = value; }
            public float ArtificialLight { get => _artificialLight; set => _artificialLight = value; }
            public int VariationDegrees { get => _variationDegrees; set => _variationDegrees = value; }
        }

        private DaytimeModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.DAYTIME;
            // Seeding runs only when the dictionary has no entries. The keys are the indices 0 to
            // n-1 cast to TDaytime, where n is the number of declared values. Each key maps to a
            // new Sets whose fields are all zero.
            if (!_dictionary.Any())
            {
                EnvironmentParams.TDaytime[] environmentArray = (EnvironmentParams.TDaytime[])(Enum.GetValues(typeof(EnvironmentParams.TDaytime)));
                for (int x = 0; x < environmentArray.Length; x++)
                {
                    _dictionary.Add((EnvironmentParams.TDaytime)x, new Sets());
                }
            }
        }

        public EnvironmentParams.TDaytime Daytime
        {
            get
            {
                return _daytime;
            }
            set
            {
                _daytime = value;
            }
        }

        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }

        public SerializeDictionary<EnvironmentParams.TDaytime, Sets> Dictionary { get => _dictionary; }
    }
}
