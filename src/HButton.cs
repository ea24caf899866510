/*
 * Abstract base for UI buttons that routes Unity EventSystem input into two hooks: pointer clicks
 * and submit events both call ProcessOnClick, which every subclass must supply, and selection
 * calls the overridable ProcessOnSelect. Awake caches the Button component from the same
 * GameObject for subclasses to use.
 */
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TellaDor.ZMS;
using Zenject;

public abstract class HButton : HWidget,
    ISubmitHandler,
    IMoveHandler,
    ISelectHandler,
    IPointerClickHandler
{
    [Inject]
    protected IEventHUB eventHUB;

    public Text ButtonTitle;

    protected Button _ButtonComponent;

    protected ScrollRect _ScrollView;

    public abstract void ProcessOnClick();

    void Awake()
    {
        // Holds null when the GameObject has no Button component, since GetComponent returns null
        // for a missing type.
        _ButtonComponent = (Button)GetComponent(typeof(Button));
    }


    void onClick()
    {
        ProcessOnClick();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ProcessOnClick();
    }

    void OnHover(bool active)
    {
        if (active)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public virtual void ProcessOnSelect()
    {

    }

    protected virtual void OnNavigate(KeyCode key)
    {
    }

    // PARA VR

    // click seleccionar
    public void OnSubmit(BaseEventData eventData)
    {
        ProcessOnClick();
    }

    //right or left selection
    public virtual void OnMove(AxisEventData eventData)
    {     
    }

    //In mouse it's a hover
    public void OnSelect(BaseEventData eventData)
    {
        ProcessOnSelect();
    }
}
