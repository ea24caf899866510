using System.Globalization;
using UnityEngine;

namespace FENVENIA
{
    /// <summary>
    /// IMGUI float fields for the debug windows: a text field that keeps the old value until the
    /// text reads as a number (invariant culture), optionally with a label and a slider.
    /// </summary>
    public static class GUIFloatFieldHelper
    {
        public static float FloatField(float value, float width)
        {
            return Parse(GUILayout.TextField(Format(value), GUILayout.Width(width)), value);
        }

        public static float FloatField(GUIContent label, float value)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            value = Parse(GUILayout.TextField(Format(value)), value);
            GUILayout.EndHorizontal();
            return value;
        }

        public static float FloatSliderField(GUIContent label, float value, float min, float max)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label(label);
            value = GUILayout.HorizontalSlider(value, min, max);
            value = Mathf.Clamp(Parse(GUILayout.TextField(Format(value), GUILayout.Width(60)), value), min, max);
            GUILayout.EndHorizontal();
            return value;
        }

        private static string Format(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static float Parse(string text, float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float parsed) ? parsed : value;
        }
    }
}
