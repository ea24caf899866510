/*
 * A serializable shadow preset for one daytime: distance, cascade choice, and split positions for
 * two and four cascades. ShadowManager copies each value straight into QualitySettings, so the
 * values follow that API's meaning and units.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.Shadow
{
    [Serializable]
    public class ShadowValue
    {
        [SerializeField]
        private float _shadowDistance;

        [SerializeField]
        private ShadowCascades _shadowCascades;

        [SerializeField]
        public float _shadowCascade2Split;

        /// <summary>
        /// Split positions between four cascades; the constructor starts them at the zero vector.
        /// </summary>
        [SerializeField]
        private Vector3 _shadowCascade4Split;

        public ShadowValue()
        {
            _shadowCascade4Split = Vector3.zero;
        }

        public float ShadowDistance
        {
            get
            {
                return _shadowDistance;
            }

            set
            {
                _shadowDistance = value;
            }
        }

        /// <summary>
        /// Cast to int when applied, so the enum's numeric value is what
        /// QualitySettings.shadowCascades receives.
        /// </summary>
        public ShadowCascades ShadowCascades
        {
            get
            {
                return _shadowCascades;
            }

            set
            {
                _shadowCascades = value;
            }
        }

        /// <summary>
        /// Used as QualitySettings.shadowCascade2Split, the single split point for two cascades.
        /// </summary>
        public float ShadowCascade2Split
        {
            get
            {
                return _shadowCascade2Split;
            }

            set
            {
                _shadowCascade2Split = value;
            }
        }

        public Vector3 ShadowCascade4Split
        {
            get
            {
                return _shadowCascade4Split;
            }

            set
            {
                _shadowCascade4Split = value;
            }
        }
    }
}
