/*
 * Base for input filters. It implements IInputService by forwarding every query and subscription
 * to an injected inner service, so filters can be stacked and each overrides only what it changes.
 * Readiness is relayed: GlobalInitialization listens for the inner service's ready event and
 * starts its initialization, and when that event arrives the handler unsubscribes and raises this
 * decorator's own OnServiceReady. The Zenject hooks Initialize, Tick and Dispose are empty virtual
 * methods for subclasses to fill.
 */
using Rewired;
using TellaDor.Services;
using System;
using Zenject;

public abstract class InputServiceDecorator : IInputService, IGlobalService, IService, IInitializable, ITickable, IDisposable
{
    /// <summary>
    /// Public and injected. Subclasses call it directly when they need to bypass their own
    /// overrides.
    /// </summary>
    [Inject] public IInputService decoratedService;

    public string ServiceName => decoratedService.ServiceName;

    public bool IsServiceReady => decoratedService.IsServiceReady;

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    public void GlobalInitialization()
    {
        // Without an inner service nothing is started, and OnServiceReady is never raised.
        if (decoratedService != null)
        {
            // Subscribed before initialization starts, so a ready event raised during the call is
            // still caught.
            decoratedService.OnServiceReady += HandleOnGlobalServiceInitialized;
            decoratedService.GlobalInitialization();
        }
    }

    public virtual void Initialize()
    {

    }

    protected virtual void HandleOnGlobalServiceInitialized(IService service)
    {
        // Unsubscribing makes the handler run once per GlobalInitialization.
        decoratedService.OnServiceReady -= HandleOnGlobalServiceInitialized;
        NotifyReadyness();
    }

    private void NotifyReadyness()
    {
        if(OnServiceReady != null)
        {
            // Sends this decorator, not the inner service, so listeners see the outermost wrapper.
            OnServiceReady(this);
        }
    }

    public virtual bool GetAnyButton() => decoratedService.GetAnyButton();

    public virtual bool GetButton(int actionButtonName) => decoratedService.GetButton(actionButtonName);

    public virtual bool GetButtonUp(int actionButtonName) => decoratedService.GetButtonUp(actionButtonName);

    public virtual bool GetButtonDown(int actionButtonName) => decoratedService.GetButtonDown(actionButtonName);

    public virtual double GetButtonTimePressed(int actionButtonName) => decoratedService.GetButtonTimePressed(actionButtonName);

    public virtual float GetAxis(int actionAxisName) => decoratedService.GetAxis(actionAxisName);

    public virtual int[] GetActionAxis() => decoratedService.GetActionAxis();

    public virtual int[] GetActionButtons() => decoratedService.GetActionButtons();

    public virtual void SubscribeAxis(Action<InputEventData> callback, int actionId) => decoratedService.SubscribeAxis(callback, actionId);

    public virtual void SubscribeButtonPressed(Action<InputEventData> callback, int actionId) => decoratedService.SubscribeButtonPressed(callback, actionId);

    public virtual void SubscribeButtonReleased(Action<InputEventData> callback, int actionId) => decoratedService.SubscribeButtonReleased(callback, actionId);

    public virtual void UnsubscribeAxis(Action<InputEventData> callback, int actionId) => decoratedService.UnsubscribeAxis(callback, actionId);

    public virtual void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId) => decoratedService.UnsubscribeButtonPressed(callback, actionId);

    public virtual void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId) => decoratedService.UnsubscribeButtonReleased(callback, actionId);


    /// <summary>
    /// Not virtual, so filters cannot remap action names.
    /// </summary>
    public int GetActionId(string actionName) => decoratedService.GetActionId(actionName);

    public virtual bool GetButtonTimedPressUp(int actionId, float time, float maxTime) => decoratedService.GetButtonTimedPressUp(actionId, time, maxTime);

    public virtual bool GetButtonTimedPressDown(int actionId, float pressedTime) => decoratedService.GetButtonTimedPressDown(actionId, pressedTime);


    public virtual bool GetButtonTimedPress(int actionId, float pressedTime) => decoratedService.GetButtonTimedPress(actionId, pressedTime);

    /// <summary>
    /// Subclasses that need per-frame work must override this method; the base does nothing.
    /// </summary>
    public virtual void Tick()
    {
    }

    public virtual void Dispose()
    {
    }
}
