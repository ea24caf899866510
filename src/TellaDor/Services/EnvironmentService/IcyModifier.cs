/*
 * Describes an icy ground state as a ScriptableObject. It holds an icy intensity from 0 to 1, plus
 * a snow property block and a particulate property block that use the nested types of
 * MicrosplatSnowModifier and MicrosplatParticulateModifier. The constructor fixes the type to ICY.
 * Outside the Inspector, every value is read-only.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class IcyModifier : ModifierEnvironment
    {
        [SerializeField]
        [Tooltip("Intensidad de suelo mojado de 0 a 1")]
        [Range(0f, 1f)]
        private float _icyIntensity;

        [SerializeField]
        private MicrosplatSnowModifier.MicrosplatSnowProperties _microsplatSnowProperties;

        [SerializeField]
        private MicrosplatParticulateModifier.MicrosplatParticulateProperties _microsplatParticulateProperties;



        public IcyModifier()
        {
            _modifierType = EnvironmentParams.TModifiers.ICY;
        }

        public override EnvironmentParams.TModifiers ModifierType
        {
            get
            {
                return _modifierType;
            }
        }
        public float IcyIntensity => _icyIntensity;

        public MicrosplatSnowModifier.MicrosplatSnowProperties MicrosplatSnowProperties => _microsplatSnowProperties;
        public MicrosplatParticulateModifier.MicrosplatParticulateProperties MicrosplatParticulateProperties => _microsplatParticulateProperties;
    }
}
