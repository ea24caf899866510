/*
 * Descriptor exposing inspector-assigned images for the engine oil pressure warning and the
 * battery.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BHP_Failures : AbstractHComponentDescriptor
    {
        [SerializeField] public Image EngineOilPressureWarning;
        [SerializeField] public Image Battery;
    }
}
