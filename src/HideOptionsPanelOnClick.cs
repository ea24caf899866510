/*
 * Asks the injected editor scene service to hide the item options panel whenever this UI element
 * is clicked.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
/// <summary>
/// Script de pruebas.
/// </summary>
public class HideOptionsPanelOnClick : MonoBehaviour, IPointerClickHandler
{
    #region Private fields
    [Inject]
    ITrainingManagerEditorSceneService tmSceneService;

    #endregion

    #region MonoBehaviour callbacks
    #endregion

    #region IPointerClickHandler implementation
    /// <summary>
    /// Hides the panel on every click, without checking whether it is currently shown.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        tmSceneService.HideItemOptionsPanel();
    }
    #endregion
}
