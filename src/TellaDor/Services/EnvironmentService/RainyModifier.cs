/*
 * Stores rain settings as a ScriptableObject. It holds two glass index values shared by every
 * level, plus one Sets record per intensity. Each record has water level, wetness, flow ripple
 * strength, rain intensity, wet-asset strength, particle toggle and burst values, static rain and
 * refraction values, and water properties. The constructor fixes the type to RAINY and builds the
 * per-intensity list, which SetsModifier exposes.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class RainyModifier : ModifierEnvironment
    {
        [SerializeField]
        private System.Collections.Generic.List<Sets> _sets;

        /// <summary>
        /// Both glass index values sit on the modifier rather than in Sets, so they stay the same
        /// across intensities. They default to zero.
        /// </summary>
        [SerializeField]
        private float _rainGlassIOR;

        [SerializeField]
        private float _staticRainGlassIOR;

        [Serializable]
        public class Sets
        {
            [SerializeField]
            private EnvironmentParams.TIntensity _intensity = EnvironmentParams.TIntensity.MODERATE;

            /// <summary>
            /// Water level can reach 1.25 in the Inspector, above the 0–1 limit of the wetness,
            /// flow and rain sliders, and it defaults to 1. These four fields are public as well as
            /// serialized, so other code can write them directly; the private fields below are set
            /// only in the Inspector.
            /// </summary>
            [SerializeField]
            [Tooltip("You can control global water level (multiplied by material value)")]
            [Range(0f, 1.25f)]
            public float _waterLevel = 1f;

            [SerializeField]
            [Tooltip("You can control global wetness (multiplied by material value)")]

            [Range(0f, 1f)]

            public float _wetnessAmount = 1f;
            [SerializeField]
            [Tooltip("Multiplier of water flow ripple normalmap")]
            [Range(0f, 1f)]
            public float _flowBumpStrength = 1f;

            [SerializeField]
            [Tooltip("You can control global rain intensity")]
            [Range(0f, 1f)]
            public float _rainIntensity = 1f;
            [SerializeField]
            [Tooltip("Intensidad de suelo mojado de 0 a 1")]
            [Range(0f, 1f)]
            private float _wetAssetIntensity;

            [SerializeField]
            [Tooltip("Define si hay o no particulas en el clima")]
            private bool _weatherParticles;
            [SerializeField]
            private MicrosplatWaterModifier.MicrosplatWaterProperties _microsplatWaterProperties;
            [SerializeField]
            [Range(0f, 1f)]
            private float _staticRainIntensity;
            [SerializeField]
            [Range(0f, 1f)]
            private float _rainRefractionIntensity;
            [SerializeField]
            private Vector2 _burstParticles;
            /// <summary>
            /// The slider holds start speed between -1 and 1. Burst is a Vector2 without limits.
            /// </summary>
            [SerializeField]
            [Range(-1f, 1f)]
            private float _startSpeedParticles;



            public float WaterLevel => _waterLevel;
            public float WetnessAmount => _wetnessAmount;
            public float FlowBumpStrength => _flowBumpStrength;
            public float RainIntensity => _rainIntensity;
            public float WetAssetIntensity => _wetAssetIntensity;
            public bool WeatherParticles => _weatherParticles;

            public float StaticRainIntensity => _staticRainIntensity;
            public float RainRefractionIntensity => _rainRefractionIntensity;

            public MicrosplatWaterModifier.MicrosplatWaterProperties MicrosplatWaterProperties => _microsplatWaterProperties;
            public EnvironmentParams.TIntensity Intensity { get => _intensity; set => _intensity = value; }
            public Vector2 BurstParticles => _burstParticles;
            public float StartSpeedParticles => _startSpeedParticles;
        }

        /// <summary>
        /// _sets has no initializer, so it is null here and the list is always built. The
        /// constructor adds one record per TIntensity value, in Enum.GetValues order, and tags each
        /// with its level. Each record keeps the default of 1 for its four public sliders.
        /// </summary>
        private RainyModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.RAINY;
            if (_sets == null)
            {
                EnvironmentParams.TIntensity[] tIntensities = (EnvironmentParams.TIntensity[])Enum.GetValues(typeof(EnvironmentParams.TIntensity));
                _sets = new System.Collections.Generic.List<Sets>();
                for (int x = 0; x < tIntensities.Length; x++)
                {
                    EnvironmentParams.TIntensity intensity = tIntensities[x];
                    Sets set = new Sets();
                    set.Intensity = intensity;
                    _sets.Add(set);
                }
            }
        }

        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }

        public float RainGlassIor => _rainGlassIOR;
        public float StaticRainGlassIor => _staticRainGlassIOR;
        /// <summary>
        /// Assigning replaces the list outright. Only the constructor builds the
        /// one-record-per-level layout.
        /// </summary>
        public System.Collections.Generic.List<Sets> SetsModifier { get => _sets; set => _sets = value; }
    }
}
