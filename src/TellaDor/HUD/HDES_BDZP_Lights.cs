/*
 * Descriptor holding the Image references for front lights and back lights, assigned in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BDZP_Lights : AbstractHComponentDescriptor
    {
        [Header("Lights")]
        [SerializeField]
        public Image FrontLights;
        [Header("Warning")]
        [SerializeField]
        public Image BackLights;
    }
}
