/*
 * Keypad references for battery, key, blink code, thermo ignition, fog lights, hand brake and ABS.
 * Images are mixed with Toggles, and only key, the two fog lights and ABS have a Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_LMVKeypadHw : AbstractHComponentDescriptor
    {
        public Image BatteryEnabledImage;
        public Image BatteryActiveImage;
        public Image KeyEnabledImage;
        public Toggle KeyToggle;
        public Image KeyActiveImage;
        public Image BlinkCodeImage;
        public Image TermoIgnitionImage;
        public Image ForwardFogImage;
        public Toggle ForwardFogToggle;
        public Image RearFogImage;
        public Toggle RearFogToggle;
        public Image HandBrakeImage;
        public Image ABSFailure;
        public Image ABSEnabledImage;
        public Toggle ABSToggle;
        public Image ABSActiveImage;
    }
}
