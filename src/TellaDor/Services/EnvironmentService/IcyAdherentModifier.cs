/*
 * Describes an icy-adherence ground state as a ScriptableObject with the same shape as the oil and
 * degraded-asphalt modifiers. It holds an intensity, a covering layer (amount, density, colour,
 * specular and gloss intensities) and a list of needed modifiers. The constructor fixes the type
 * to ICY_ADHERENCE. The floats are held to 0–1 only by the Inspector sliders, not by the getters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class IcyAdherentModifier : ModifierEnvironment
    {
        [SerializeField]
        [Tooltip("Intensidad de suelo IcyAdherenceEnvironment de 0 a 1")]
        
        [Range(0f, 1f)]
        private float _icyAdherenceIntensity;

        [SerializeField]
        [Range(0f, 1f)]
        private float _covering;

        [SerializeField]
        [Range(0f, 1f)]
        private float _coveringDensity;

        [SerializeField]
        private Color _coveringColor;

        [SerializeField]
        [Range(0f, 1f)]
        private float _specularCoveringIntensity;

        [SerializeField]
        [Range(0f, 1f)]
        private float _glossCoveringIntensity;

        /// <summary>
        /// Lists the modifier assets this state needs. It begins as an empty list, and the setter
        /// swaps in whatever reference it is given, including null.
        /// </summary>
        [SerializeField]
        protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

        public IcyAdherentModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.ICY_ADHERENCE;
        }


        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }

        public float IcyAdherenceIntensity => _icyAdherenceIntensity;

        public float Covering => _covering;

        public float CoveringDensity => _coveringDensity;

        public Color CoveringColor => _coveringColor;

        public float SpecularCoveringIntensity => _specularCoveringIntensity;

        public float GlossCoveringIntensity => _glossCoveringIntensity;

        public List<ModifierEnvironment> ModifiersNeeded
        {
            get
            {
                return _modifiersNeeded;
            }
            set
            {
                _modifiersNeeded = value;
            }
        }
    }
}
