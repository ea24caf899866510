/*
 * Descriptor with four Text fields for odometer, distance traveled, average distance and travel
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ElectricDriverDisplay : AbstractHComponentDescriptor
    {
        [SerializeField] public Text OdometerText;

        [SerializeField] public Text DistanceTraveledText;

        [SerializeField] public Text AverageDistanceText;

        [SerializeField] public Text TimeTravelText;
    }
}
