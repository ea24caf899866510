/*
 * Descriptor for limiter and cruise control: a UnitsDisplay speed readout for each plus three
 * indicator Images.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
namespace TellaDor.HUD
{
    public class HDES_TP_OnboardTechnology : AbstractHComponentDescriptor
    {
        public UnitsDisplay LimiterSpeed;
        public UnitsDisplay CruiseControlSpeed;
        public Image LimiterImage;
        public Image CruiseControlImage;
        public Image TempomatArtImage;
    }
}
