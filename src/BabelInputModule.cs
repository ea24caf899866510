using Rewired;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

/// <summary>
/// Input module that navigates the UI with the buttons of the input service.
/// Nothing is processed until the input service is ready.
/// </summary>
public class BabelInputModule : BaseInputModule
{
    /// <summary>
    /// Filled by Zenject before the [Inject] method below runs.
    /// </summary>
    [Inject]
    private IInputService _inputService;

    bool iamInitialized = false;

    private int m_ConsecutiveMoveCount;
    private float m_PrevActionTime;
    private Vector2 m_LastMoveVector;
    private float m_RepeatDelay;
    private float m_InputActionsPerSecond;

    #region Inicialitzacions
    /// <summary>
    /// Zenject calls this after injection. Navigation stays off until the input service reports
    /// ready, either now or through the event.
    /// </summary>
    [Inject]
    void Initialization()
    {

        if (_inputService.IsServiceReady)
        {
            Map();
        }
        else
        {
            _inputService.OnServiceReady += HandleOnGlobalServiceInitialized;
        }
    }

    void HandleOnGlobalServiceInitialized(IService service)
    {
        // Unsubscribes first so the handler runs only once, even if the service raises the event
        // again.
        _inputService.OnServiceReady -= HandleOnGlobalServiceInitialized;
        Map();
    }

    void Map()
    {
        iamInitialized = true;
    }
    #endregion

    /// <summary>
    /// Order matters: move runs only if the selected object did not use the update event, and
    /// submit/cancel runs only if neither was used.
    /// </summary>
    public override void Process()
    {
        if (!iamInitialized)
        {
            return;
        }

        bool usedEvent = SendUpdateEventToSelectedObject();

        if (base.eventSystem.sendNavigationEvents)
        {
            if (!usedEvent)
            {
                usedEvent |= SendMoveEventToSelectedObject();
            }
            if (!usedEvent)
            {
                SendSubmitEventToSelectedObject();
            }
        }
    }

    /// <summary>
    /// Execute Update on the currently selected GameObject.
    /// </summary>
    /// <returns>
    /// Returns whether an Update event was used by the selected object.
    /// </returns>
    protected bool SendUpdateEventToSelectedObject()
    {
        // With nothing selected there is no target, so no event is sent.
        if (base.eventSystem.currentSelectedGameObject == null)
            return false;

        var data = GetBaseEventData();
        ExecuteEvents.Execute(base.eventSystem.currentSelectedGameObject, data, ExecuteEvents.updateSelectedHandler);
        return data.used;
    }

    /// <summary>
    /// Execute Submit and Cancel events on the currently selected object.
    /// </summary>
    /// <returns>
    /// Returns whether a Submit or Cancel event was used by the selected object.
    /// </returns>
    protected bool SendSubmitEventToSelectedObject()
    {
        if (base.eventSystem.currentSelectedGameObject == null)
            return false;

        var data = GetBaseEventData();
       // Submit and cancel share one event data object, so the result is true if either handler
       // used it.
       if (_inputService.GetButtonDown(Bt.KEY_RETURN))
            ExecuteEvents.Execute(base.eventSystem.currentSelectedGameObject, data, ExecuteEvents.submitHandler);

        if (_inputService.GetButtonDown(Bt.KEY_ESC))
            ExecuteEvents.Execute(base.eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
        return data.used;
    }

    /// <summary>
    /// Calculate and send a move event to the current selected object.
    /// </summary>
    /// <returns>
    /// Returns if the move event was used by the selected object.
    /// </returns>
    private bool SendMoveEventToSelectedObject()
    {
        // Unscaled time, so menu repeat timing still works while the game is paused.
        float time = Time.unscaledTime;

        Vector2 movement = GetRawMoveVector();
        if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
        {
            // Releasing every direction resets the count, so the next press starts a fresh
            // sequence.
            m_ConsecutiveMoveCount = 0;
            return false;
        }

        // If user pressed key again, always allow event
        bool allow = IsDPadPressed();
        // A positive dot product means the new direction is within 90 degrees of the last one.
        bool similarDir = (Vector2.Dot(movement, m_LastMoveVector) > 0);
        if (!allow)
        {
            // Otherwise, user held down key or axis.
            // If direction didn't change at least 90 degrees, wait for delay before allowing consequtive event.
            if (similarDir && m_ConsecutiveMoveCount == 1)
                allow = (time > m_PrevActionTime + m_RepeatDelay);
            // If direction changed at least 90 degree, or we already had the delay, repeat at repeat rate.
            else
                allow = (time > m_PrevActionTime + 1f / m_InputActionsPerSecond);
        }
        if (!allow)
            return false;

        // Components are always -1, 0 or 1, so any non-zero axis clears the 0.6 dead zone.
        var axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
        ExecuteEvents.Execute(base.eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
        // A direction change restarts counting, so this event counts as the first of a new
        // sequence.
        if (!similarDir)
            m_ConsecutiveMoveCount = 0;
        m_ConsecutiveMoveCount++;
        m_PrevActionTime = time;
        m_LastMoveVector = movement;

        return axisEventData.used;
    }

    private bool IsDPadPressed()
    {
        return (_inputService.GetButtonDown(Bt.JOY_STICK_LEFT) || _inputService.GetButtonDown(Bt.JOY_STICK_RIGHT)
               || _inputService.GetButtonDown(Bt.JOY_STICK_DOWN) || _inputService.GetButtonDown(Bt.JOY_STICK_UP));
    }

    /// <summary>
    /// Reads button-down only, so movement is non-zero only on the frame a button is pressed. If
    /// opposite buttons are pressed together, right wins over left and up wins over down.
    /// </summary>
    private Vector2 GetRawMoveVector()
    {
        Vector2 move = Vector2.zero;

        if (_inputService.GetButtonDown(Bt.JOY_STICK_LEFT))
        {
            move.x = -1f;
        }
        if (_inputService.GetButtonDown(Bt.JOY_STICK_RIGHT))
        {
            move.x = 1f;
        }
        if (_inputService.GetButtonDown(Bt.JOY_STICK_DOWN))
        {
            move.y = -1f;
        }
        if (_inputService.GetButtonDown(Bt.JOY_STICK_UP))
        {
            move.y = 1f;
        }
            return move;
    }

    public override void ActivateModule()
    {
        base.ActivateModule();

        // Keeps the existing selection and falls back to the configured first selection only when
        // nothing is selected.
        var toSelect = base.eventSystem.currentSelectedGameObject;
        if (toSelect == null)
            toSelect = base.eventSystem.firstSelectedGameObject;

        base.eventSystem.SetSelectedGameObject(toSelect, GetBaseEventData());
    }
}
