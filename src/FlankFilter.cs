/*
 * Turns each listed button into a toggle. Press events from the wrapped service flip a stored bool
 * per action, and GetButton and GetAxis report that bool instead of the live button. Press and
 * release subscriptions for listed actions are kept here: they fire when the toggle turns on or
 * off, and they never reach the wrapped service. Unlisted actions pass through. Initialize builds
 * the tables, the toggle listeners are attached once the wrapped service reports ready, and
 * Dispose clears the tables and detaches the listeners.
 */
using Rewired;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class FlankFilter : InputServiceDecorator
{
    private readonly int[] flankedSignals = { 30, 32, 8, 9, 10, 14, 13, 11, 12, 7, 29, 468, 64, 65, 67, 66, 249, 251, 250,
    264, 265, 275, 274, 273, 36, 35, 34, 448, 449, 447, 451, 450, 452, 481, 480, 485, 484, 491, 490, 486,
    488, 487, 502, 516, 515, 514, 505, 531, 532, 534, 533, 535, 234 };

    /// <summary>
    /// These actions start switched on rather than off.
    /// </summary>
    private readonly int[] invertedDefaultFlankedValue = { 64, 65, 32 };

    private const bool DEFAULT_FLANKED_VALUE = false;

    /// <summary>
    /// Toggle state for each action. Whether a key is present decides if an action is handled here
    /// or passed through.
    /// </summary>
    private Dictionary<int, bool> flankedDict;
    /// <summary>
    /// Callbacks registered by consumers for listed actions, grouped by action id. A list exists
    /// only while it holds at least one callback.
    /// </summary>
    private Dictionary<int, List<Action<InputEventData>>> pressedEventDic;
    private Dictionary<int, List<Action<InputEventData>>> releasedEventDic;


    public override void Initialize()
    {
        InitDictionary();
        base.Initialize();
    }

    /// <summary>
    /// Subscribes before the base handler raises OnServiceReady, so the toggles are already live
    /// when consumers learn the service is ready.
    /// </summary>
    protected override void HandleOnGlobalServiceInitialized(IService service)
    {

        InputReady(service);
        base.HandleOnGlobalServiceInitialized(service);
    }

    private void InputReady(IService service)
    {

        for (int i = 0; i < flankedSignals.Length; i++)
        {
            // Subscribes on the wrapped service directly. Going through this class's own
            // SubscribeButtonPressed would only file the handler in pressedEventDic.
            decoratedService.SubscribeButtonPressed(OnButtonPressed, flankedSignals[i]);
        }
    }

    /// <summary>
    /// Once the tables are cleared, every lookup misses and all calls fall through to the wrapped
    /// service.
    /// </summary>
    public override void Dispose()
    {
        flankedDict.Clear();
        releasedEventDic.Clear();
        pressedEventDic.Clear();
        for (int i = 0; i < flankedSignals.Length; i++)
        {
            decoratedService.UnsubscribeButtonPressed(OnButtonPressed, flankedSignals[i]);
        }
        
    }

    public override bool GetButton(int actionId)
    {
        if (!flankedDict.ContainsKey(actionId))
        {
            return base.GetButton(actionId);
        }

        return flankedDict[actionId];
    }

    public override bool GetButtonUp(int actionId)
    {
        if (!flankedDict.ContainsKey(actionId))
        {
            return base.GetButtonUp(actionId);
        }

        // True only on the release frame of a press that switched the toggle off. A release after
        // a press that switched it on gives false.
        return !flankedDict[actionId] && base.GetButtonUp(actionId);
    }


    public override float GetAxis(int actionAxisName)
    {
        if (!flankedDict.ContainsKey(actionAxisName))
        {
            return base.GetAxis(actionAxisName);
        }

        return flankedDict[actionAxisName] ? 1f : 0f;
    }

    public override void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        if (flankedDict.ContainsKey(actionId))
        {
            // Kept locally and invoked from OnButtonPressed, not forwarded.
            AddEvent(callback, actionId, InputActionEventType.ButtonJustPressed);
            return;
        }

        base.SubscribeButtonPressed(callback, actionId);
    }

    public override void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
    {
        if (flankedDict.ContainsKey(actionId))
        {
            DeleteEvent(callback, actionId, InputActionEventType.ButtonJustPressed);
            return;
        }

        base.UnsubscribeButtonPressed(callback, actionId);
    }

    public override void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        if (flankedDict.ContainsKey(actionId))
        {
            AddEvent(callback, actionId, InputActionEventType.ButtonJustReleased);
            return;
        }

        base.SubscribeButtonReleased(callback, actionId);
    }

    public override void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
    {
        if (flankedDict.ContainsKey(actionId))
        {
            DeleteEvent(callback, actionId, InputActionEventType.ButtonJustReleased);
            return;
        }

        base.UnsubscribeButtonReleased(callback, actionId);
    }

    private void OnButtonPressed(InputEventData obj)
    {
        // The value is flipped first, and the new state picks which list runs. For example, action
        // 64 starts true, so its first press sets it false and runs the release callbacks.
        int actionId = obj.GetActionId();
        InvertValue(actionId);

        if (flankedDict[actionId])
        {
            if (!pressedEventDic.ContainsKey(actionId))
            {
                return;
            }

            List<Action<InputEventData>> pressedEvents = pressedEventDic[actionId];
            for (int i = 0; i < pressedEvents.Count; i++)
            {
                pressedEvents[i].Invoke(obj);
            }
        }
        else
        {
            if (!releasedEventDic.ContainsKey(actionId))
            {
                return;
            }

            List<Action<InputEventData>> releasedEvents = releasedEventDic[actionId];
            for (int i = 0; i < releasedEvents.Count; i++)
            {
                releasedEvents[i].Invoke(obj);
            }
        }
    }

    private void AddEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType)
    {
        switch (actionEventType)
        {
            case InputActionEventType.ButtonJustPressed:
                if (!pressedEventDic.ContainsKey(actionId))
                {
                    // Lists are created on first use. Adding the same callback twice makes it run
                    // twice per toggle.
                    pressedEventDic.Add(actionId, new List<Action<InputEventData>>());
                }

                pressedEventDic[actionId].Add(callback);
                break;
            case InputActionEventType.ButtonJustReleased:
                if (!releasedEventDic.ContainsKey(actionId))
                {
                    releasedEventDic.Add(actionId, new List<Action<InputEventData>>());
                }

                releasedEventDic[actionId].Add(callback);
                break;
        }


    }

    private void DeleteEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType)
    {
        switch (actionEventType)
        {
            case InputActionEventType.ButtonJustPressed:
                if (pressedEventDic.ContainsKey(actionId))
                {
                    List<Action<InputEventData>> pressedEvents = pressedEventDic[actionId];
                    if (pressedEvents.Contains(callback))
                    {
                        // Removes one occurrence of the callback.
                        pressedEvents.Remove(callback);

                        if (!pressedEvents.Any())
                        {
                            // The empty list is dropped, so OnButtonPressed returns early for this
                            // action.
                            pressedEventDic.Remove(actionId);
                        }
                    }
                }
                break;
            case InputActionEventType.ButtonJustReleased:
                if (releasedEventDic.ContainsKey(actionId))
                {
                    List<Action<InputEventData>> releasedEvents = releasedEventDic[actionId];
                    if (releasedEvents.Contains(callback))
                    {
                        releasedEvents.Remove(callback);

                        if (!releasedEvents.Any())
                        {
                            releasedEventDic.Remove(actionId);
                        }
                    }
                }
                break;
        }


    }

    /// <summary>
    /// No per-frame work is done here, because toggling is driven by press events.
    /// </summary>
    public override void Tick()
    {
        
    }

    private bool IsFlankDetectedInSignal(int actionId)
    {
        return GetButtonDown(actionId);
    }

    private void InvertValue(int actionId)
    {
        bool currentValue = !flankedDict[actionId];
        flankedDict[actionId] = currentValue;
    }

    private void InitDictionary()
    {
        flankedDict = new Dictionary<int, bool>(flankedSignals.Length);
        releasedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        pressedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
        foreach (int flankSignal in flankedSignals)
        {
            // A listed action starts true exactly when it also appears in
            // invertedDefaultFlankedValue.
            var isDefaultValueFlanked = invertedDefaultFlankedValue.Contains(flankSignal);
            flankedDict.Add(flankSignal, isDefaultValueFlanked);
        }
    }
}
