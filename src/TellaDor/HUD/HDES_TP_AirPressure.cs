/*
 * Descriptor for two air pressure gauges, each a Needle with its own offset, plus one telltale
 * Image for each.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace TellaDor.HUD
{
    public class HDES_TP_AirPressure : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Range limits the Inspector slider to values from -4 to 4; the offset defaults to 0.
        /// </summary>
        [Range(-4, 4)]
        public float MainNeedleOffset = 0;
        public AbstractHComponentDescriptor.Needle AirPressureMainNeedle;
        [Range(-4, 4)]
        public float SecondaryNeedleOffset = 0;
        public AbstractHComponentDescriptor.Needle AirPressureSecondaryNeedle;

        public Image MainPressureTelltale;
        public Image SecondaryPressureTelltale;
    }
}
