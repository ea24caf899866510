/*
 * Empty drag handlers make this object take drag events itself, so they do not bubble up to a
 * draggable parent panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PreventDrag : MonoBehaviour ,  IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {    
    }
}
