/*
 * Descriptor holding the Needle for the battery gauge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ElectricBattery : AbstractHComponentDescriptor
    {
        [SerializeField] public Needle batteryNeedle;
    }
}
