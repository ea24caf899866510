/*
 * Descriptor holding the single gOIcon Image, assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ElectricGOIcon : AbstractHComponentDescriptor
    {
        [SerializeField] public Image gOIcon;
    }
}
