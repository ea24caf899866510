/*
 * Descriptor holding inspector-assigned images for beam, cross, front fog and rear fog lights,
 * both blinkers, and the warning indicator under a separate header.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_DP_Lights : AbstractHComponentDescriptor
    {
        [Header("Lights")]
        [SerializeField] public Image BeamLights;
        [SerializeField] public Image CrossLights;
        [SerializeField] public Image FrontFogLights;
        [SerializeField] public Image RearFogLights;
        [SerializeField] public Image LeftBlinker;
        [SerializeField] public Image RightBlinker;

        [Header("Warning")]
        [SerializeField] public Image Warning;
    }
}
