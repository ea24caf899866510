/*
 * Descriptor holding the single GrillDry indicator image, assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_GrillDry : AbstractHComponentDescriptor
    {
        [SerializeField] public Image GrillDry;
    }
}
