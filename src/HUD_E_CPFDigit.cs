/*
 * Drives one digit of a numeric entry widget: it shows a value from 0 to 9 in a label, lets the up
 * and down moves step it while the widget is selected, and lets the number keys set it directly.
 * Number-key handlers are registered with the input service in OnSelect and removed in OnDeselect
 * and OnDisable, so typed digits reach only the selected widget. Typing a digit moves selection to
 * rightButton when one is set, and submit hands focus to the parent HCOM_CPFDigits component. Init
 * must run before selection, because every handler uses inputService.
 */
using GLOBALDEFINES;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HUD_E_CPFDigit : HWidget, ISubmitHandler, IMoveHandler, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// Set only by Init; OnSelect, OnDeselect and OnDisable use it without a check, so Init has to
    /// be called before any of them.
    /// </summary>
    IInputService inputService;

    public Text numberLabel;

    /// <summary>
    /// Hidden from the inspector, so it is assigned from code; when it is left null, typing a digit
    /// keeps selection on this widget.
    /// </summary>
    [HideInInspector]
    public GameObject rightButton;

    /// <summary>
    /// Shown only while this digit is selected, and hidden again on deselect.
    /// </summary>
    public GameObject arrowGroup;

    int m_number = 0;
    public int number
    {
        set
        {
            // The modulo keeps one digit for non-negative input, e.g. 14 becomes 4; C# remainder
            // keeps the sign, so a value such as -1 would stay -1.
            m_number = value % 10;
            numberLabel.text = m_number.ToString();
        }
        get { return m_number; }
    }

    public void Init(IInputService input)
    {
        inputService = input;
        // Either waits for the input service to report ready or, if it already is, calls Subscribe
        // straight away with null.
        if (!(inputService.IsServiceReady))
        {
            inputService.OnServiceReady += Subscribe;
        }
        else
        {
            Subscribe(null);
        }
    }

    #region Service Ready
    void Subscribe(IService service)
    {
        // Only a call coming from the OnServiceReady event carries a non-null service, and then
        // the method detaches itself so it runs once; the direct call from Init passes null and
        // does nothing.
        if (ObjectUtil.IsNotNull(service))
        {
            inputService.OnServiceReady -= Subscribe;
        }
    }

    /// <summary>
    /// Each number key gets its own handler with the InputEventData signature; the same method
    /// groups are used to subscribe and to unsubscribe, which lets the input service match them
    /// again.
    /// </summary>
    void SetDigit0(InputEventData inputEventData)
    {
        SetDigit(0);
    }
    void SetDigit1(InputEventData inputEventData)
    {
        SetDigit(1);
    }
    void SetDigit2(InputEventData inputEventData)
    {
        SetDigit(2);
    }
    void SetDigit3(InputEventData inputEventData)
    {
        SetDigit(3);
    }
    void SetDigit4(InputEventData inputEventData)
    {
        SetDigit(4);
    }
    void SetDigit5(InputEventData inputEventData)
    {
        SetDigit(5);
    }
    void SetDigit6(InputEventData inputEventData)
    {
        SetDigit(6);
    }
    void SetDigit7(InputEventData inputEventData)
    {
        SetDigit(7);
    }
    void SetDigit8(InputEventData inputEventData)
    {
        SetDigit(8);
    }
    void SetDigit9(InputEventData inputEventData)
    {
        SetDigit(9);
    }
    #endregion

    /// <summary>
    /// Both overrides are empty, so the digit's value comes only from keyboard and move input,
    /// never from data passed in.
    /// </summary>
    public override void ApplyData(object data)
    {

    }

    public override void RefreshData(object data)
    {
        
    }


    /// <summary>
    /// ParentComponent is cast directly, so this widget expects to sit under an HCOM_CPFDigits.
    /// </summary>
    public void OnSubmit(BaseEventData eventData)
    {
        ((HCOM_CPFDigits)ParentComponent).GoToAcceptButton();
    }

    public void OnMove(AxisEventData eventData)
    {
        // Moves are ignored while the component is disabled or its game object is inactive.
        if (this.enabled && HUDTools.GetActive(this.gameObject))
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Down:
                    // Subtracting 1 - 10 adds 9, and the setter's modulo turns that into a step
                    // down with wrap-around: 0 becomes 9, and 5 becomes 14 and then 4.
                    number -= 1 - 10;
                    numberLabel.text = number.ToString();
                    break;
                case MoveDirection.Up:
                    // Goes through the getter and then the setter, so 9 becomes 10 and wraps to 0.
                    number++;
                    numberLabel.text = number.ToString();
                    break;
                default:
                    break;
            }
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        inputService.SubscribeButtonPressed(SetDigit0, Keyboard.Num0);
        inputService.SubscribeButtonPressed(SetDigit1, Keyboard.Num1);
        inputService.SubscribeButtonPressed(SetDigit2, Keyboard.Num2);
        inputService.SubscribeButtonPressed(SetDigit3, Keyboard.Num3);
        inputService.SubscribeButtonPressed(SetDigit4, Keyboard.Num4);
        inputService.SubscribeButtonPressed(SetDigit5, Keyboard.Num5);
        inputService.SubscribeButtonPressed(SetDigit6, Keyboard.Num6);
        inputService.SubscribeButtonPressed(SetDigit7, Keyboard.Num7);
        inputService.SubscribeButtonPressed(SetDigit8, Keyboard.Num8);
        inputService.SubscribeButtonPressed(SetDigit9, Keyboard.Num9);
        // Showing the arrows marks this as the digit the up and down moves will change.
        arrowGroup.SetActive(true);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        inputService.UnsubscribeButtonPressed(SetDigit0, Keyboard.Num0);
        inputService.UnsubscribeButtonPressed(SetDigit1, Keyboard.Num1);
        inputService.UnsubscribeButtonPressed(SetDigit2, Keyboard.Num2);
        inputService.UnsubscribeButtonPressed(SetDigit3, Keyboard.Num3);
        inputService.UnsubscribeButtonPressed(SetDigit4, Keyboard.Num4);
        inputService.UnsubscribeButtonPressed(SetDigit5, Keyboard.Num5);
        inputService.UnsubscribeButtonPressed(SetDigit6, Keyboard.Num6);
        inputService.UnsubscribeButtonPressed(SetDigit7, Keyboard.Num7);
        inputService.UnsubscribeButtonPressed(SetDigit8, Keyboard.Num8);
        inputService.UnsubscribeButtonPressed(SetDigit9, Keyboard.Num9);
        arrowGroup.SetActive(false);
    }
    /// <summary>
    /// Repeats the unsubscription from OnDeselect so that disabling a selected digit does not leave
    /// its number-key handlers attached; the arrow group is left as it is.
    /// </summary>
    private void OnDisable()
    {
        inputService.UnsubscribeButtonPressed(SetDigit0, Keyboard.Num0);
        inputService.UnsubscribeButtonPressed(SetDigit1, Keyboard.Num1);
        inputService.UnsubscribeButtonPressed(SetDigit2, Keyboard.Num2);
        inputService.UnsubscribeButtonPressed(SetDigit3, Keyboard.Num3);
        inputService.UnsubscribeButtonPressed(SetDigit4, Keyboard.Num4);
        inputService.UnsubscribeButtonPressed(SetDigit5, Keyboard.Num5);
        inputService.UnsubscribeButtonPressed(SetDigit6, Keyboard.Num6);
        inputService.UnsubscribeButtonPressed(SetDigit7, Keyboard.Num7);
        inputService.UnsubscribeButtonPressed(SetDigit8, Keyboard.Num8);
        inputService.UnsubscribeButtonPressed(SetDigit9, Keyboard.Num9);
    }

    /// <summary>
    /// Shared by all ten key handlers: the setter stores the digit and updates the label, then
    /// selection advances to rightButton when one is set.
    /// </summary>
    void SetDigit(int digit) 
    {
        number = digit;

        if(ObjectUtil.IsNotNull(rightButton))
            EventSystem.current.SetSelectedGameObject(rightButton);
    }
}
