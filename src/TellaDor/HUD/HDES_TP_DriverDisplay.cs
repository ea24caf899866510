/*
 * Driver display descriptor: seven Text readouts for odometer, distances, autonomy, fuel
 * consumption and travel time, plus a brand logo Image.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_TP_DriverDisplay : AbstractHComponentDescriptor
    {
        public Text OdometerText;
        public Text DistanceTraveledText;
        public Text AverageDistanceText;
        public Text AutonomyText;
        public Text CurrentFuelConsumptionText;
        public Text AverageFuelConsumptionText;
        public Text TimeTravelText;
        public Image BrandLogo;
    }
}
