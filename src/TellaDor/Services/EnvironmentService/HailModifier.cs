/*
 * Stores hail settings as a ScriptableObject that holds one Sets record per intensity level. Each
 * record bundles what hail needs at that level: hail and wet-ground strengths, far and near layer
 * switches with their vectors and opacities, water properties, static rain and refraction values,
 * particle burst and start speed, three driving-rule flags and its own list of needed modifiers.
 * The constructor fixes the type to HAIL and builds the list. Each record carries its Intensity,
 * so a level can be matched to its record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class HailModifier : ModifierEnvironment
    {
        /// <summary>
        /// The field has no initializer, so it is null when the constructor runs and the default
        /// list is built there.
        /// </summary>
        [SerializeField]
        private List<Sets> _sets;

        

        [Serializable]
        public class Sets
        {
            /// <summary>
            /// Defaults to MODERATE, but the constructor overwrites it with each record's own
            /// level. The default therefore applies only to Sets created in other ways.
            /// </summary>
            [SerializeField]
            private EnvironmentParams.TIntensity _intensity = EnvironmentParams.TIntensity.MODERATE;


            [SerializeField]
            [Tooltip("Intensidad de lluvia de 0 a 1")]
            [Range(0f, 1f)]
            private float _hailIntensity;

            [SerializeField]
            [Tooltip("Intensidad de suelo mojado de 0 a 1")]
            [Range(0f, 1f)]
            private float _wetAssetIntensity;

            [SerializeField]
            [Tooltip("Define si hay o no particulas en el clima")]
            private bool _weatherParticles;

            /// <summary>
            /// _activateFar starts false, so the far layer is off unless enabled. The near group's
            /// _activateNear starts true.
            /// </summary>
            [SerializeField]
            private bool _activateFar;
            [SerializeField]
            private Vector4 _speedXYScaleZWF;
            [SerializeField]
            private float _opacity0F;
            [SerializeField]
            private float _opacity1F;

            [SerializeField]
            private bool _activateNear = true;
            [SerializeField]
            private Vector4 _speedXYScaleZW;
            [SerializeField]
            private float _opacity0;
            [SerializeField]
            private float _opacity1;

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
            /// The Inspector slider holds start speed between -1 and 1. Burst is a plain Vector2
            /// with no range.
            /// </summary>
            [SerializeField]
            [Range(-1f, 1f)]
            private float _startSpeedParticles;

            [SerializeField]

            [Tooltip("Define si en esta configuracion deben activarse las infracciones de conduccion imprudente")]
            private bool _cautiousDriving;
            [SerializeField]

            [Tooltip("Define si esta configuracion se considera meteorologia adversa")]
            private bool _badWeather;
            [SerializeField]

            [Tooltip("Define si en esta configuracion el usuario debe activar los limpiarparabrisas")]
            private bool _wipersRequired;
            

            /// <summary>
            /// Here the needed-modifier list belongs to each intensity record rather than the whole
            /// modifier, so each level can require different assets. It starts empty, and the
            /// setter replaces it outright.
            /// </summary>
            [SerializeField]
            protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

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

            /// <summary>
            /// Apart from ModifiersNeeded, Intensity is the only settable value. Everything else is
            /// read-only and set through the Inspector.
            /// </summary>
            public EnvironmentParams.TIntensity Intensity { get => _intensity; set => _intensity = value; }
            public float HailIntensity => _hailIntensity;
            public float WetAssetIntensity => _wetAssetIntensity;
            public bool WeatherParticles => _weatherParticles;

            public bool ActivateFar => _activateFar;
            public Vector4 SpeedXyScaleZwF => _speedXYScaleZWF;
            public float Opacity0F => _opacity0F;
            public float Opacity1F => _opacity1F;

            public bool ActivateNear => _activateNear;
            public Vector4 SpeedXyScaleZw => _speedXYScaleZW;
            public float Opacity0 => _opacity0;
            public float Opacity1 => _opacity1;

            public float StaticRainIntensity => _staticRainIntensity;
            public float RainRefractionIntensity => _rainRefractionIntensity;

            public bool BadWeather => _badWeather;
            public bool CautiousDriving => _cautiousDriving;
            public bool WipersRequired => _wipersRequired;
            public MicrosplatWaterModifier.MicrosplatWaterProperties MicrosplatWaterProperties => _microsplatWaterProperties;
            public float StartSpeedParticles => _startSpeedParticles;
            public Vector2 BurstParticles => _burstParticles;
        }

        /// <summary>
        /// The constructor is private, so outside code cannot call new. It builds one record per
        /// TIntensity value, in Enum.GetValues order. Each record keeps its other fields at their
        /// declared defaults.
        /// </summary>
        private HailModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.HAIL;
            if (_sets == null)
            {
                EnvironmentParams.TIntensity[] tIntensities = (EnvironmentParams.TIntensity[])Enum.GetValues(typeof(EnvironmentParams.TIntensity));
                _sets = new List<Sets>();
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

        /// <summary>
        /// The setter replaces the whole list as given. Only the constructor builds the
        /// one-record-per-intensity layout.
        /// </summary>
        public List<Sets> SetsModifier { get => _sets; set => _sets = value; }
    }
}
