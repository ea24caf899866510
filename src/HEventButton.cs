/*
 * Raises OnClickButton on each pointer click and logs it; the empty default delegate lets the
 * event fire even with no subscribers.
 */
using TellaDor.HUD;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class HEventButton : HWidget, IPointerClickHandler {

    public event Action OnClickButton = delegate { };

    public override void ApplyData(object data) { }

    public override void RefreshData(object data) { }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClickButton();
        Debug.Log("Click HEventButton");
    }
}
