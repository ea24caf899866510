/*
 * Asset holding the frame-rate thresholds, per-tier render intervals and speed limit that
 * FrameRateService reads to schedule rearview rendering.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.FrameRateService
{
    [Serializable]
    [CreateAssetMenu(
       fileName = "FrameRateSetting.asset",
       menuName = "ScenerySetting/Frame Rate Setting",
       order    = 2000)]
    public class FrameRateSetting : ScriptableObject
    {
        /// <summary>
        /// High, mid-high and mid-low are compared with strict greater-than, so a reading equal to
        /// one falls to the next tier.
        /// </summary>
        public int HighFrameRate    = 45;
        public int MidHighFrameRate = 35;
        public int MidLowFrameRate  = 30;
        public int LowFrameRate      = 20;
        
        public float HighUpdateInterval = 0.01f;
        public float MidHighUpdateInterval = 0.01f;
        public float MidLowUpdateInterval = 0.01f;
        public float LowUpdateInterval = 0.01f;

        /// <summary>
        /// Speed in km/h at or below which the secondary rearviews render.
        /// </summary>
        public float SpeedToRenderSecondaryRearviews = 5f;
    }
}
