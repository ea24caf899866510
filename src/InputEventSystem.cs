using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;

/// <summary>
/// Structure which carries information about input action data, extracted from a Rewired event.
/// </summary>
public struct InputEventData
{
  /// <summary>
  /// Holds the Rewired event as received; every getter reads from this copy, so the struct stays
  /// valid after the Rewired callback returns.
  /// </summary>
  private InputActionEventData rewiredInputEventData;

  public InputEventData(InputActionEventData obj)
  {
    this.rewiredInputEventData = obj;
  }

  /// <summary>
  /// Gets action name
  /// </summary>
  /// <returns>Action name.</returns>
  public string GetActionName()
  {
    return rewiredInputEventData.actionName;
  }

  /// <summary>
  /// Gets action id
  /// </summary>
  /// <returns>Action id.</returns>
  public int GetActionId()
  {
    return rewiredInputEventData.actionId;
  }

  /// <summary>
  /// Gets the button event.
  /// </summary>
  /// <returns><c>true</c>, if the button is pressed, <c>false</c> otherwise.</returns>
  public bool GetButton()
  {
    return rewiredInputEventData.GetButton();
  }

  /// <summary>
  /// Gets the axis event.
  /// </summary>
  /// <returns>The axis event.</returns>
  public float GetAxis()
  {
    return rewiredInputEventData.GetAxis();
  }

  /// <summary>
  /// Gets the type of event. Which of <see cref="InputActionEventType" /> corresponds with it.
  /// </summary>
  /// <returns>The event type.</returns>
  public string GetEventType()
  {
    // Returns the enum name as text, for example "ButtonJustPressed", not the numeric value.
    return rewiredInputEventData.eventType.ToString();
  }
}

/// <summary>
/// Input event system. Could subscribe for Axis events or Button events.
/// </summary>
public class InputEventSystem
{
  /// <summary>
  /// Key is the Rewired action id; each list holds the user callbacks for that id in subscription
  /// order.
  /// </summary>
  private Dictionary<int, List<Action<InputEventData>>> axisEventDic;
  private Dictionary<int, List<Action<InputEventData>>> buttonPressedEventDic;
  private Dictionary<int, List<Action<InputEventData>>> buttonReleasedEventDic;

  /// <summary>
  /// One event system serves one Rewired player; delegates are registered on this player only.
  /// </summary>
  Player player;

  public InputEventSystem(Player p)
  {
    player = p;
    InitializeDictionaries();
  }

  /// <summary>
  /// Subscribes the axis.
  /// </summary>
  /// <param name="callback">Callback.</param>
  /// <param name="actionId">Action identifier.</param>
  public void SubscribeAxis(Action<InputEventData> callback, int actionId)
  {
    AddEvent(callback, actionId, InputActionEventType.AxisJustActive, axisEventDic, OnAxisRewiredEvent);
  }

  /// <summary>
  /// Subscribes the button pressed.
  /// </summary>
  /// <param name="callback">Callback.</param>
  /// <param name="actionId">Action identifier.</param>
  public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
  {
    AddEvent(callback, actionId, InputActionEventType.ButtonJustPressed, buttonPressedEventDic, OnButtonPressedRewiredEvent);
  }

  /// <summary>
  /// Subscribes the button released.
  /// </summary>
  /// <param name="callback">Callback.</param>
  /// <param name="actionId">Action identifier.</param>
  public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
  {
    AddEvent(callback, actionId, InputActionEventType.ButtonJustReleased, buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
  }

  /// <summary>
  /// Unsubscribes from axis.
  /// </summary>
  /// <param name="callback">Callback.</param>
  /// <param name="actionId">Action identifier.</param>
  public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
  {
    RemoveEvent(callback, actionId, InputActionEventType.AxisJustActive, axisEventDic, OnAxisRewiredEvent);
  }

  /// <summary>
  /// Unsubscribes from button pressed.
  /// </summary>
  /// <param name="callback">Callback.</param>
  /// <param name="actionId">Action identifier.</param>
  public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
  {
    RemoveEvent(callback, actionId, InputActionEventType.ButtonJustPressed, buttonPressedEventDic, OnButtonPressedRewiredEvent);
  }

  /// <summary>
  /// Unsubscribes from button released.
  /// </summary>
  /// <param name="callback">Callback.</param>
  /// <param name="actionId">Action identifier.</param>
  public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
  {
    RemoveEvent(callback, actionId, InputActionEventType.ButtonJustReleased, buttonReleasedEventDic, OnButtonReleasedRewiredEvent);
  }

  /// <summary>
  /// Adds Rewired event and store user delegate in the correct event dictionary.
  /// </summary>
  /// <param name="callback">Delegate provided by the user. Will be call when the event is raised.</param>
  /// <param name="actionId">Action identifier.</param>
  /// <param name="actionEventType">Action event type.</param>
  /// <param name="eventDic">Event dic.</param>
  /// <param name="rewiredEvent">Rewired event.</param>
  private void AddEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType, Dictionary<int, List<Action<InputEventData>>> eventDic, Action<InputActionEventData> rewiredEvent)
  {
    // Only the first subscriber for an action id registers a Rewired delegate, so Rewired calls
    // back once per event no matter how many user callbacks share that id.
    if (!eventDic.ContainsKey(actionId))
    {
      eventDic.Add(actionId, new List<Action<InputEventData>>());
      player.AddInputEventDelegate(rewiredEvent, UpdateLoopType.Update, actionEventType, actionId);
    }

    // Duplicates are not filtered: subscribing the same callback twice makes it run twice per
    // event.
    eventDic[actionId].Add(callback);
  }

  /// <summary>
  /// Removes the Rewired event from a event dictionary if the conditions match.
  /// </summary>
  /// <param name="callback">Delegate provided by the user.</param>
  /// <param name="actionId">Action identifier.</param>
  /// <param name="actionEventType">Action event type.</param>
  /// <param name="eventDic">Event dic.</param>
  /// <param name="rewiredEvent">Rewired event.</param>
  private void RemoveEvent(Action<InputEventData> callback, int actionId, InputActionEventType actionEventType, Dictionary<int, List<Action<InputEventData>>> eventDic, Action<InputActionEventData> rewiredEvent)
  {
    if (eventDic.ContainsKey(actionId))
    {
      // Unsubscribing an id or callback that was never added does nothing.
      List<Action<InputEventData>> subscribers = eventDic[actionId];
      if (subscribers.Contains(callback))
      {
        // List.Remove drops only the first match, so a callback subscribed twice needs two
        // unsubscribes.
        subscribers.Remove(callback);
        // The Rewired delegate is removed only when the last callback for the id leaves, mirroring
        // the single registration in AddEvent.
        if (!subscribers.Any())
        {
          eventDic.Remove(actionId);

          // During shutdown Rewired may already be torn down; calling into the player then would
          // fail, so the dictionary entry is still dropped but the Rewired removal is skipped.
          if (ReInput.isReady)
          {
            player.RemoveInputEventDelegate(rewiredEvent, actionEventType, actionId);
          }
        }
      }
    }
  }

  /// <summary>
  /// called when [axis rewired event].
  /// </summary>
  /// <param name="obj">Object.</param>
  private void OnAxisRewiredEvent(InputActionEventData obj)
  {
    CallCallbacks(axisEventDic, obj);
  }

  /// <summary>
  /// called when [button pressed rewired event].
  /// </summary>
  /// <param name="obj">Object.</param>
  private void OnButtonPressedRewiredEvent(InputActionEventData obj)
  {
    CallCallbacks(buttonPressedEventDic, obj);
  }

  /// <summary>
  /// Called when [button released rewired event].
  /// </summary>
  /// <param name="obj">Object.</param>
  private void OnButtonReleasedRewiredEvent(InputActionEventData obj)
  {
    CallCallbacks(buttonReleasedEventDic, obj);
  }

  /// <summary>
  /// Calls to every delegate user in an event dictionary.
  /// </summary>
  /// <param name="eventDic">Event dic.</param>
  /// <param name="obj">Object.</param>
  private void CallCallbacks(Dictionary<int, List<Action<InputEventData>>> eventDic, InputActionEventData obj)
  {
    if (eventDic.ContainsKey(obj.actionId))
    {
      // Callbacks run over a copy, so a callback may subscribe or unsubscribe during dispatch
      // without breaking the loop.
      List<Action<InputEventData>> delegates = new List<Action<InputEventData>>(eventDic[obj.actionId]);
      delegates.ForEach((callBack) =>
      {
        // Each callback receives its own wrapper built from the same Rewired event.
        callBack(new InputEventData(obj));
      }
      );
      delegates.Clear();
    }
  }

  /// <summary>
  /// Gets the events info.
  /// </summary>
  public string[] GetEventsInfo()
  {
    int numberOfDictionaries = 3;
    // Capacity is one line per action id plus one header line per dictionary; for 2 axis ids, 1
    // pressed id and 0 released ids that is 3 + 3 = 6.
    List<string> result = new List<string>(axisEventDic.Count + buttonPressedEventDic.Count + buttonReleasedEventDic.Count + numberOfDictionaries);
    AddEventInfoFromEventDic(axisEventDic, result, "Axis events");
    AddEventInfoFromEventDic(buttonPressedEventDic, result, "Button Pressed events");
    AddEventInfoFromEventDic(buttonReleasedEventDic, result, "Button Released events");
    return result.ToArray();
  }

  private void AddEventInfoFromEventDic(Dictionary<int, List<Action<InputEventData>>> eventDic, List<string> eventInfo, string dicName)
  {
    eventInfo.Add(dicName + ":");
    for (int i = 0; i < eventDic.Count; i++)
    {
      // ElementAt walks the dictionary each time, so this loop is quadratic in the number of ids;
      // acceptable for a debug listing.
      var pair = eventDic.ElementAt(i);
      string s = "\tAction:" + pair.Key.ToString() + "=>" + pair.Value.Count.ToString() + " events";
      eventInfo.Add(s);
    }
  }

  /// <summary>
  /// Initializes the dictionaries.
  /// </summary>
  private void InitializeDictionaries()
  {
    axisEventDic = new Dictionary<int, List<Action<InputEventData>>>();
    buttonPressedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
    buttonReleasedEventDic = new Dictionary<int, List<Action<InputEventData>>>();
  }
}
