/*
 * Holds an aquaplaning road preset set in the inspector: a wet-asset intensity on a 0 to 1 slider
 * and the MicroSplat water settings, both exposed read-only, with the modifier type fixed at
 * construction.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Road-surface preset for aquaplaning: how wet the assets look (0 to 1) and the MicroSplat
    /// puddle and stream settings.
    /// </summary>
    public class AquaplaningModifier : ModifierEnvironment
    {
        /// <summary>
        /// The Range attribute only bounds the inspector slider, so this class does not check
        /// values written any other way.
        /// </summary>
        [SerializeField]
        [Tooltip("Intensidad de suelo mojado de 0 a 1")]
        [Range(0f, 1f)]
        private float _wetAssetIntensity;

        [SerializeField]
        private MicrosplatWaterModifier.MicrosplatWaterProperties _microsplatWaterProperties;

        public AquaplaningModifier()
        {
            // Set here so ModifierType returns AQUAPLANING for every instance.
            _modifierType = EnvironmentParams.TModifiers.AQUAPLANING;
        }

        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }

        public float WetAssetIntensity => _wetAssetIntensity;

        public MicrosplatWaterModifier.MicrosplatWaterProperties MicrosplatWaterProperties => _microsplatWaterProperties;
    }
}
