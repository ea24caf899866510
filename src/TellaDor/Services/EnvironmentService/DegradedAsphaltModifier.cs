/*
 * Describes a degraded-asphalt ground state as a ScriptableObject. It holds an intensity, a
 * covering layer (amount, density, colour, specular and gloss strengths) and a list of other
 * modifiers it needs. The constructor fixes the type to DEGRADED_ASPHALT. All tuning values are
 * set in the Inspector and exposed read-only, while ModifiersNeeded can be replaced as a whole.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class DegradedAsphaltModifier : ModifierEnvironment
    {
        [SerializeField]
        [Tooltip("Intensidad de suelo AsphaltEnvironment de 0 a 1")]
        
        [Range(0f, 1f)]
        private float _degradedAsphaltIntensity;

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
        /// Lists the other modifier assets this one needs. The list starts empty and is protected,
        /// so subclasses can reach it. The ModifiersNeeded setter replaces the reference and stores
        /// null if given null.
        /// </summary>
        [SerializeField]
        protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

        public DegradedAsphaltModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.DEGRADED_ASPHALT;
        }


        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }

        public float DegradedAsphaltIntensity => _degradedAsphaltIntensity;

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
