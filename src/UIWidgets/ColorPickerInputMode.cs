/*
 * Lists color picker input modes: none at minus one, then RGB and HSV.
 */
using Sirenix.OdinInspector;
using Sirenix.OdinInspector.Editor;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UIWidgets
{
	public enum ColorPickerInputMode {
		None = -1,
		RGB = 0,
		HSV = 1,
	}    
}
