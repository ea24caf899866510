/*
 * A left click asks the first ItemController on this object or its children to show its options
 * panel; other buttons, or objects without one, do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowOptionsPanelOnClick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        ItemController itemController = gameObject.GetComponentInChildren<ItemController>();
        if (itemController != null)
        {
            itemController.TryToShowOptionsPanel();
        }
    }
}
