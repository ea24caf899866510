/*
 * Descriptor for the load readout: bucket icon, fill rate text with its percent symbol,
 * load-on-dumper icon, and unloaded ton text with a t symbol.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EX5500_Load : AbstractHComponentDescriptor
    {
        [Header("Load")]
        [SerializeField] public Image bucketIcon;
        [SerializeField] public Text fillRate;
        [SerializeField] public Text percentajeSymbol;
        [SerializeField] public Image loadOnDumperIcon;
        [SerializeField] public Text unloadedTonOnDumper;
        [SerializeField] public Text tSymbol;
    }
}
