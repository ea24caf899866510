/*
 * Descriptor holding the Needle for the econometer gauge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ElectricEconometer : AbstractHComponentDescriptor
    {
        [SerializeField] public Needle econometerNeedle;
    }
}
