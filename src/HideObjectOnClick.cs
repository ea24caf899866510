/*
 * Each click toggles a target object between shown and hidden and swaps an icon to match the new
 * state. The collapse sprite shows while the object is visible and the expand sprite shows while
 * it is hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Script de pruebas.
/// </summary>
public class HideObjectOnClick : MonoBehaviour, IPointerClickHandler
{
	#region Public fields
	#endregion

	#region Private fields
	[SerializeField]
	private GameObject objectToHide;

	[SerializeField]
	private Image hideIcon;

	[SerializeField]
	private Sprite expandSprite;
	[SerializeField]
	private Sprite collapseSprite;
	#endregion

	#region MonoBehaviour callbacks
	#endregion

	#region IPointerClickHandler implementation
	public void OnPointerClick(PointerEventData eventData)
	{
		// The toggle runs first, so the sprite choice below reads the new state: an object that
		// was hidden becomes active and gets the collapse sprite.
		objectToHide.SetActive(!objectToHide.activeSelf);
		Sprite iconToUse = objectToHide.activeSelf ? collapseSprite : expandSprite;
		hideIcon.sprite = iconToUse;
	}
	#endregion
}
