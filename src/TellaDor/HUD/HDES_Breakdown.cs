/*
 * Groups one Image reference per breakdown indicator, nineteen in all, with no behaviour of its
 * own; HDES_AdditionalBreakdown extends it with two more images, so both share this whole set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Breakdown : AbstractHComponentDescriptor
    {
        public Image FuelFailure;
        public Image OverHeatedMotor;
        public Image MotorFailure;
        public Image LightsFailure;
        public Image ServiceBrake;
        public Image SteeringSystemFailure;
        public Image WheelMisalingnment;
        public Image Puncture;
        public Image SuspensionFailure;
        public Image ClutchBroken;
        public Image TirePressure;
        public Image noBattery;
        public Image OilFailure;
        public Image MotorPreheating;
        public Image TransmissionOilTemperature;
        public Image BatteryFailure;
        public Image BrokenWheel;
        public Image BrokenRearview;
        public Image LowCooling;

    }
}
