/*
 * Descriptor with inspector-assigned images for the front lights and the warning indicator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BHP_Lights : AbstractHComponentDescriptor
    {
        [Header("Lights")]
        [SerializeField] public Image FrontLights;
        [Header("Warning")]
        [SerializeField] public Image Warning;
    }
}
