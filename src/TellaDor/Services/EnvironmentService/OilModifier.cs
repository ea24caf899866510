/*
 * Describes an oil ground state. It holds an oil intensity and covering amount, density, colour,
 * specular and gloss values, all edited in the Inspector and exposed through getters, plus a
 * replaceable list of needed modifiers. The private constructor fixes the type to OIL and keeps
 * outside code from calling new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class OilModifier : ModifierEnvironment
    {
        [SerializeField]
        [Tooltip("Intensidad de suelo oil de 0 a 1")]
        
        [Range(0f, 1f)]
        private float _oilIntensity;

        /// <summary>
        /// The covering values are 0–1 sliders in the Inspector, and the getters return them
        /// unchanged.
        /// </summary>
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
        /// The needed modifiers start as an empty list. The ModifiersNeeded setter replaces this
        /// reference outright rather than merging entries.
        /// </summary>
        [SerializeField]
        protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();


        private OilModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.OIL;
        }


        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }

        public float OilIntensity => _oilIntensity;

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
