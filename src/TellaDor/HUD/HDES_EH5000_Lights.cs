/*
 * Descriptor with inspector-assigned images for beam, front and rear lights and both blinkers,
 * plus the warning image under its own header.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_Lights : AbstractHComponentDescriptor
    {
        [Header("Lights")]
        [SerializeField] public Image BeamLights;
        [SerializeField] public Image FrontLights;
        [SerializeField] public Image RearLights;
        [SerializeField] public Image LeftBlinker;
        [SerializeField] public Image RightBlinker;

        [Header("Warning")]
        [SerializeField] public Image Warning;
    }
}
