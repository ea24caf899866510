/*
 * Lists palette modes: one per RGB or HSV channel, plus image, with none at minus one.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
	public enum ColorPickerPaletteMode {
		None = -1,
        Red = 0,
		Green = 1,
		Blue = 2,
		Hue = 3,
		Saturation = 4,
		Value = 5,
        Image = 6,
    }
}
