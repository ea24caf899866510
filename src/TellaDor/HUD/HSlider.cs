/*
 * Slider that raises OnClick on a left-button press and OnChangeValue on a left-button release.
 * Other mouse buttons are ignored by both handlers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HSlider : Slider
	{
		public event Action OnClick;

		public event Action OnChangeValue;

		public override void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (this.OnClick != null)
			{
				this.OnClick();
			}
		}

		public override void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (this.OnChangeValue != null)
			{
				this.OnChangeValue();
			}
		}
	}
}
