/*
 * Formats odometer, fuel and time readings into UI Text fields with the invariant culture, and
 * writes dashes or an empty string when a reading is not shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

namespace TellaDor.HUD
{
    public class DriverDisplay
    {
        internal void SetKilometersTextValue(Text text, float value)
        {
            // The format pads to at least three digits, so 7 shows as 007 and 12345 stays 12345.
            text.text = value.ToString("####000", CultureInfo.InvariantCulture);
        }
        internal void SetFuelTextValue(Text text, float value)
        {
            text.text = value.ToString("00.0", CultureInfo.InvariantCulture);
        }
        internal void ShutOffDisplay(Text text)
        {
            text.text = string.Empty;
        }
        internal void SetEmptyAutonomyText(Text text)
        {
            text.text = "---";
        }
        internal void SetNoCheckFuelText(Text text)
        {
            text.text = "--.-";
        }
        internal void SetTimeTextValue(Text text, float seconds)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(seconds);
            // Hours come from TotalHours, so they are not capped at 24: 90000 seconds shows as
            // 25:00.
            text.text = string.Format("{0:00}:{1:00}", (int)timeSpan.TotalHours, timeSpan.Minutes);
        }
    }
}
