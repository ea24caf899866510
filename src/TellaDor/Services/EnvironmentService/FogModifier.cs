/*
 * Holds the fog values for one weather-and-intensity entry of FogSetting: a list of global density
 * values, an event multiplier and a threshold. Each value has a default set in the Inspector.
 */
using Assets.tellador.CommonTools.Utils;
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class FogModifier
    {
        /// <summary>
        /// The Range attribute limits each array element to 0–1 in the Inspector. The default array
        /// has five entries.
        /// </summary>
        [SerializeField]
        [Tooltip("Valores de densidad de niebla")]
        [Range(0f, 1f)] private float[] _densityGlobalList = new float[] { 0f, 0.002f, 0f, 0f, 0.0003f };

        [SerializeField]
        [Tooltip("Multiplicador de antifog para la niebla evento")]
        private float _multiplierEvent = 1;

        [SerializeField]
        [Tooltip("Minimo valor a partir del cual el antifog no afecta a la niebla")]
        private float _valueToNotAffect = 0.00005f;

        public float[] DensityGlobalList { get => _densityGlobalList; set => _densityGlobalList = value; }
        public float MultiplierEvent { get => _multiplierEvent; set => _multiplierEvent = value; }
        public float ValueToNotAffect { get => _valueToNotAffect; set => _valueToNotAffect = value; }
    }
}
