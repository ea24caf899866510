/*
 * Descriptor with inspector-assigned images for the parking brake and the load dump brake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EH5000_Brakes : AbstractHComponentDescriptor
    {
        [Header("Brakes")]
        [SerializeField] public Image ParkingBrake;
        [SerializeField] public Image LoadDumpBrake;
    }
}
