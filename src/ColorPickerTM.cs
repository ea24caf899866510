using System;
using UnityEngine;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Colour picker of the training manager editor, in hue, saturation and value (each 0-1). A
    /// colour picked by the user (PickColor) is reported through onColorChanged; ApplyColor only
    /// shows a colour given from outside.
    /// </summary>
    public class ColorPickerTM : MonoBehaviour
    {
        public event Action<Color> onColorChanged;

        public float H { get; private set; }
        public float S { get; private set; }
        public float V { get; private set; }

        public Color CurrentColor
        {
            get { return Color.HSVToRGB(H, S, V); }
        }

        public void ApplyColor(float h, float s, float v)
        {
            H = Mathf.Clamp01(h);
            S = Mathf.Clamp01(s);
            V = Mathf.Clamp01(v);
        }

        /// <summary>
        /// The user picked a colour: it is shown and reported.
        /// </summary>
        public void PickColor(float h, float s, float v)
        {
            ApplyColor(h, s, v);
            onColorChanged?.Invoke(CurrentColor);
        }
    }
}
