/*
 * Descriptor with two inspector-assigned images, HoistLightDumpNotFloating and DumpUp, used as
 * dump indicators.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_Dump : AbstractHComponentDescriptor
    {
        [SerializeField] public Image HoistLightDumpNotFloating;
        [SerializeField] public Image DumpUp;
    }
}
