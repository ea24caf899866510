/*
 * Descriptor referencing two LED kilometer widgets: one for distance traveled and one extended
 * odometer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_BP_Odometers : AbstractHComponentDescriptor
    {
        [SerializeField]
        public LedBikeKilometer DistanceTraveled;

        [SerializeField]
        public LedExtendedBikeKilometer Odometer;
    }
}
