/*
 * Descriptor for the load readout: a truck loading icon, load text with its tons symbol, a load
 * icon, and unloaded ton text with a t symbol.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_Load : AbstractHComponentDescriptor
    {
        [Header("Load")]
        [SerializeField] public Image truckLoadingIcon;
        [SerializeField] public Text load;
        [SerializeField] public Text tonsSymbol;
        [SerializeField] public Image loadIcon;
        [SerializeField] public Text unloadedTon;
        [SerializeField] public Text tSymbol;
    }
}
