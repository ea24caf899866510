/*
 * Extends the cakeslice Outline so that hover only reaches the base behaviour while no develop
 * panel is open in the runtime menu. The menu is injected as optional, and when it is absent the
 * hover events are ignored and the outline never reacts to the pointer.
 */
using cakeslice;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
public class OutlineTM : Outline, IPointerEnterHandler, IPointerExitHandler
{
    #region Public fields
    #endregion

    #region Private fields       
    [InjectOptional]
    private TMRuntimeMenu tmRuntimeMenu;
    #endregion

    #region MonoBehaviour
    #endregion

    #region Interface implementation (IPointerEnterHandler, IPointerExitHandler)

    //Called when mouse is inside trigger.        
    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        // A missing menu blocks the highlight as well, so objects outside a scene with a runtime
        // menu get no hover outline.
        if(tmRuntimeMenu != null && !tmRuntimeMenu.IsAnyDevelopPanelOpen())
        {
            base.OnPointerEnter(pointerEventData);
        }        
    }

    //Called when mouse is no longer inside trigger.
    public void OnPointerExit(PointerEventData pointerEventData)
    {
        // Runs the same check as on enter, so opening a panel while hovering stops the exit call
        // from reaching the base class.
        if (tmRuntimeMenu != null && !tmRuntimeMenu.IsAnyDevelopPanelOpen())
        {
            base.OnPointerExit(pointerEventData);
        }
    }

    #endregion

    #region Private methods
    #endregion
}
