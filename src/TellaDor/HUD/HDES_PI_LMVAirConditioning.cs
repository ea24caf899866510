/*
 * Descriptor for the air conditioning panel: the green ON button image, the air speed wheel image
 * and four ventilation Sliders.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_LMVAirConditioning : AbstractHComponentDescriptor
    {
        [Header("Air Speed")]
        public Image greenButtonON;
        public Image airSpeedWheel;

        [Header("Ventilation Controllers")]
        public Slider slider01;
        public Slider slider02;
        public Slider slider03;
        public Slider slider04;
    }
}
