/*
 * Stores snow presets as a list of Sets, one per intensity level. Each Sets holds ground snow,
 * covering, particle, near and far layer, rain-on-glass and driving-rule values, read through
 * getters. The constructor tags the modifier as SNOW and builds a default list of four Sets with
 * intensities NONE, LOW, MODERATE and HIGH. Most Sets values have no setter, so they come from
 * serialized data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class SnowModifier : ModifierEnvironment
    {
        /// <summary>
        /// One intensity level's snow configuration; only Intensity and ModifiersNeeded can be set
        /// from code, and everything else is read-only and filled through serialization.
        /// </summary>
        [Serializable]
        public class Sets
        {
            /// <summary>
            /// MODERATE is only the field default; the modifier's constructor assigns each default
            /// entry its own intensity.
            /// </summary>
            [SerializeField]
            private EnvironmentParams.TIntensity _intensity = EnvironmentParams.TIntensity.MODERATE;

            /// <summary>
            /// The near layer starts enabled, while the far layer flag further down starts false.
            /// </summary>
            [SerializeField]
            private bool _activateNear = true;

            /// <summary>
            /// Property blocks defined by MicrosplatSnowModifier and MicrosplatParticulateModifier;
            /// no values are set for them here.
            /// </summary>
            [SerializeField]
            private MicrosplatSnowModifier.MicrosplatSnowProperties _microsplatSnowProperties;
            [SerializeField]
            private MicrosplatParticulateModifier.MicrosplatParticulateProperties _microsplatParticulateProperties;
            
            /// <summary>
            /// Range clamps only the inspector slider, so values from serialized data or code are
            /// not limited to 0 to 1. Per the tooltips, this one covers wet ground and
            /// WinterIntensity covers snowy terrain.
            /// </summary>
            [SerializeField]
            [Range(0,1), Tooltip("Intensidad de suelo mojado de 0 a 1")]
            private float _snowIntensity;

            [SerializeField]
            [Range(0,1), Tooltip("Intensidad del terreno nevado de 0 a 1")]
            private float _winterIntensity;

            [SerializeField]
            [Range(0, 1)]
            private float _covering;

            [SerializeField]
            [Range(0, 1)]
            private float _coveringDensity;

            [SerializeField]
            private Color _coveringColor;

            [SerializeField]
            [Range(0, 1)]
            private float _specularCoveringIntensity;

            [SerializeField]
            [Range(0, 1)]
            private float _glossCoveringIntensity;

            [SerializeField]
            [Range(0, 1)]
            private float _snowConeIntensity;

            [SerializeField]
            [Range(0, 1)]
            private float _snowGlassIntensity;

            /// <summary>
            /// The fields ending in F form the far counterpart of the near group below:
            /// _speedXYScaleZWF, _opacity0F and _opacity1F match _speedXYScaleZW, _opacity0 and
            /// _opacity1.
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
            private Vector4 _speedXYScaleZW;

            [SerializeField]
            private float _opacity0;

            [SerializeField]
            private float _opacity1;

            [SerializeField]
            [Range(0, 1)]
            private float _staticRainIntensity;

            [SerializeField]
            [Range(0, 1)]
            private float _rainRefractionIntensity;

            [SerializeField]
            private Vector2 _burstParticles;

            /// <summary>
            /// This slider allows negative values, from -1 to 1, unlike the other ranged fields
            /// here.
            /// </summary>
            [SerializeField]
            [Range(-1, 1)]
            private float _startSpeedParticles;

            public float StartSpeedParticles
            {
                get { return _startSpeedParticles; }
            }
            
            /// <summary>
            /// These three flags are exposed read-only through CautiousDriving, BadWeather and
            /// WipersRequired.
            /// </summary>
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
            /// Other modifier presets listed with this level; the setter can replace the whole
            /// list, including with null.
            /// </summary>
            [SerializeField]
            protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();

            public List<ModifierEnvironment> ModifiersNeeded
            {
                get { return _modifiersNeeded; }
                set { _modifiersNeeded = value; }
            }

            /// <summary>
            /// The only non-list property with a setter, used by the constructor to label each
            /// default entry.
            /// </summary>
            public EnvironmentParams.TIntensity Intensity
            {
                get { return this._intensity; }
                set { this._intensity = value; }
            }

            public MicrosplatSnowModifier.MicrosplatSnowProperties MicrosplatSnowProperties
            {
                get { return this._microsplatSnowProperties; }
            }

            public MicrosplatParticulateModifier.MicrosplatParticulateProperties MicrosplatParticulateProperties
            {
                get { return this._microsplatParticulateProperties; }
            }
            
            public float SnowIntensity
            {
                get { return this._snowIntensity; }
            }

            public float SnowConeIntensity
            {
                get { return this._snowConeIntensity; }
            }

            public float SnowGlassIntensity
            {
                get { return this._snowGlassIntensity; }
            }

            public float Covering
            {
                get { return this._covering; }
            }

            public float CoveringDensity
            {
                get { return this._coveringDensity; }
            }

            public Color CoveringColor
            {
                get { return this._coveringColor; }
            }

            public float SpecularCoveringIntensity
            {
                get { return this._specularCoveringIntensity; }
            }

            public float GlossCoveringIntensity
            {
                get { return this._glossCoveringIntensity; }
            }

            /// <summary>
            /// ActivateFar and ActivateNear only report the flags; nothing in this class uses them
            /// to switch layers.
            /// </summary>
            public bool ActivateFar
            {
                get { return this._activateFar; }
            }

            public Vector4 SpeedXyScaleZwF
            {
                get { return this._speedXYScaleZWF; }
            }

            public float Opacity0F
            {
                get { return this._opacity0F; }
            }

            public float Opacity1F
            {
                get { return this._opacity1F; }
            }

            public bool ActivateNear
            {
                get { return this._activateNear; }
            }

            public Vector4 SpeedXyScaleZw
            {
                get { return this._speedXYScaleZW; }
            }

            public float Opacity0
            {
                get { return this._opacity0; }
            }

            public float Opacity1
            {
                get { return this._opacity1; }
            }

            public float StaticRainIntensity
            {
                get { return this._staticRainIntensity; }
            }

            public float RainRefractionIntensity
            {
                get { return this._rainRefractionIntensity; }
            }

            public bool BadWeather
            {
                get { return this._badWeather; }
            }

            public bool CautiousDriving
            {
                get { return this._cautiousDriving; }
            }

            public bool WipersRequired
            {
                get { return this._wipersRequired; }
            }

            public Vector2 BurstParticles
            {
                get
                {
                    return _burstParticles;
                }
            }

            public float WinterIntensity
            {
                get { return _winterIntensity; }
            }
        }


        #region serialize fields

        /// <summary>
        /// After default construction this holds one Sets per TIntensity value in enum order, so
        /// index 0 is NONE and index 3 is HIGH.
        /// </summary>
        [SerializeField]
        private List<Sets> _sets;

        #endregion

        #region constructors

        /// <summary>
        /// Declared without an access modifier, so it is private to this class.
        /// </summary>
        SnowModifier()
        {
            this._modifierType = EnvironmentParams.TModifiers.SNOW;

            if (this._sets == null)
            {
                // Enum.GetValues returns the values sorted by number, giving NONE, LOW, MODERATE,
                // HIGH, so four Sets are created in that order.
                EnvironmentParams.TIntensity[] l_intensities =
                    (EnvironmentParams.TIntensity[])Enum.GetValues(typeof(EnvironmentParams.TIntensity));
                this._sets = new List<Sets>();
                for (int i = 0; i < l_intensities.Length; i++)
                {
                    Sets modifierM1 = new Sets();
                    modifierM1.Intensity = l_intensities[i];
                    this._sets.Add(modifierM1);
                }
            }
        }

        #endregion


        #region methods

        /// <summary>
        /// Replacing the list drops the one-per-intensity default; nothing here checks the count or
        /// order of the new list.
        /// </summary>
        public List<Sets> SetsModifier
        {
            get { return this._sets; }
            set { this._sets = value; }
        }

        /// <summary>
        /// Returns the SNOW value the constructor stored in the base field.
        /// </summary>
        public override EnvironmentParams.TModifiers ModifierType => _modifierType;

        #endregion
    }
}
