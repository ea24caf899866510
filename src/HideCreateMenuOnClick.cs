/*
 * Closes the add-item panel when this UI element is clicked, but only if that panel is currently
 * enabled; the controller is supplied by Zenject injection.
 */
using TellaDor;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// Script de pruebas.
/// </summary>
public class HideCreateMenuOnClick : MonoBehaviour, IPointerClickHandler
{
    #region Private fields
    /// <summary>
    /// Filled by Zenject, so the click handler assumes injection ran before the first click.
    /// </summary>
    [Inject]
    private AddItemController addItemController;

    #endregion

    #region MonoBehaviour callbacks
    #endregion

    #region IPointerClickHandler implementation
    public void OnPointerClick(PointerEventData eventData)
    {
        if (addItemController.PanelEnabled())
        {
            // Passing false disables the panel together with its nested content, as the method
            // name says.
            addItemController.EnablePanelRecursively(false);
        }
    }
    #endregion
}
