using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired;
using Rewired.Dev;
using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// The input service over Rewired: reads the actions of the configured Rewired player (the one the
/// hardware controllers feed), keeps how long each button has been held for the timed presses,
/// runs the input mappers every frame and dispatches the action events through an
/// <see cref="InputEventSystem"/>. It is the innermost service of the input decorator chain.
/// </summary>
public class RewiredInputSystem : MonoBehaviour, IInputService, IGlobalService, IService, IInitializable
{
    private const string logTag = "RewiredInputSystem";

    [InjectOptional(Id = "InputPlayerName")]
    private string inputPlayerName;

    [InjectOptional]
    private List<IMapper> mappers = new List<IMapper>();

    private Player player;
    private InputEventSystem eventSystem;

    /// <summary>
    /// Per tracked button: whether it was down last frame, when it went down, and the length of
    /// the last completed press with the frame it ended on.
    /// </summary>
    private class ButtonTrack
    {
        public bool down;
        public bool downPreviousFrame;
        public float pressStart;
        public float lastPressLength;
        public int releaseFrame = -1;
        public float heldPreviousFrame;
    }

    private readonly Dictionary<int, ButtonTrack> buttons = new Dictionary<int, ButtonTrack>();
    private readonly Dictionary<string, int> actionIdsByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
    private int lastTrackedFrame = -1;
    private float lastTrackedTime;

    public string ServiceName => "RewiredInputSystem";
    public bool IsServiceReady { get; private set; }

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    /// <summary>
    /// The Rewired player read by this service.
    /// </summary>
    public Player Player => player;

    public void Initialize()
    {
        if (player != null)
        {
            return;
        }
        player = string.IsNullOrEmpty(inputPlayerName) ? ReInput.players.GetPlayer(0) : ReInput.players.GetPlayer(inputPlayerName);
        eventSystem = new InputEventSystem(player);
        foreach (IMapper mapper in mappers ?? new List<IMapper>())
        {
            mapper.Initilize(this);
        }
    }

    public void GlobalInitialization()
    {
        if (!ReInput.isReady)
        {
            OnServiceFailed?.Invoke(this, 0, 0, "Rewired is not ready");
            return;
        }
        Initialize();
        foreach (int id in GetActionButtons())
        {
            Track(id);
        }
        Debug.Log($"{logTag} Reading input of player {player.name}");
        IsServiceReady = true;
        OnServiceReady?.Invoke(this);
    }

    private void Update()
    {
        if (player == null)
        {
            return;
        }
        UpdateButtons();
        foreach (IMapper mapper in mappers ?? new List<IMapper>())
        {
            mapper.MapCheck();
        }
    }

    #region Buttons and axes

    public int[] GetActionAxis()
    {
        return ReInput.mapping.Actions.Where(a => a.type == InputActionType.Axis).Select(a => a.id).ToArray();
    }

    public int[] GetActionButtons()
    {
        return ReInput.mapping.Actions.Where(a => a.type == InputActionType.Button).Select(a => a.id).ToArray();
    }

    public bool GetAnyButton() => player != null && player.GetAnyButton();

    public bool GetButton(int actionButton) => player != null && player.GetButton(actionButton);

    public bool GetButtonUp(int actionButton) => player != null && player.GetButtonUp(actionButton);

    public bool GetButtonDown(int actionButton) => player != null && player.GetButtonDown(actionButton);

    public float GetAxis(int actionAxis) => player == null ? 0f : player.GetAxis(actionAxis);

    /// <summary>
    /// Seconds the button has been held in the current press; 0 when it is up.
    /// </summary>
    public double GetButtonTimePressed(int actionButton)
    {
        ButtonTrack track = Track(actionButton);
        return track.down ? Time.unscaledTime - track.pressStart : 0.0;
    }

    /// <summary>
    /// True on the frame the button is released after a press that lasted at least time and at
    /// most maxTime seconds.
    /// </summary>
    public bool GetButtonTimedPressUp(int actionId, float time, float maxTime)
    {
        ButtonTrack track = Track(actionId);
        return track.releaseFrame == Time.frameCount && track.lastPressLength >= time && track.lastPressLength <= maxTime;
    }

    /// <summary>
    /// True on the frame the held time of the current press reaches pressedTime.
    /// </summary>
    public bool GetButtonTimedPressDown(int actionId, float pressedTime)
    {
        ButtonTrack track = Track(actionId);
        if (!track.down)
        {
            return false;
        }
        float held = Time.unscaledTime - track.pressStart;
        return held >= pressedTime && (track.heldPreviousFrame < pressedTime || !track.downPreviousFrame);
    }

    /// <summary>
    /// True while the button has been held for pressedTime seconds or more.
    /// </summary>
    public bool GetButtonTimedPress(int actionId, float pressedTime)
    {
        ButtonTrack track = Track(actionId);
        return track.down && Time.unscaledTime - track.pressStart >= pressedTime;
    }

    #endregion

    #region Events

    public void SubscribeAxis(Action<InputEventData> callback, int action) => Events().SubscribeAxis(callback, action);

    public void SubscribeButtonPressed(Action<InputEventData> callback, int action) => Events().SubscribeButtonPressed(callback, action);

    public void SubscribeButtonReleased(Action<InputEventData> callback, int action) => Events().SubscribeButtonReleased(callback, action);

    public void UnsubscribeAxis(Action<InputEventData> callback, int action) => Events().UnsubscribeAxis(callback, action);

    public void UnsubscribeButtonPressed(Action<InputEventData> callback, int action) => Events().UnsubscribeButtonPressed(callback, action);

    public void UnsubscribeButtonReleased(Action<InputEventData> callback, int action) => Events().UnsubscribeButtonReleased(callback, action);

    #endregion

    /// <summary>
    /// The id of an action by its name: Rewired's mapping first, then the action constants of
    /// <see cref="RewiredActions"/> by constant name or by friendly name. -1 when none matches.
    /// </summary>
    public int GetActionId(string actionName)
    {
        if (string.IsNullOrEmpty(actionName))
        {
            return -1;
        }
        InputAction action = ReInput.mapping.GetAction(actionName);
        if (action != null)
        {
            return action.id;
        }
        if (actionIdsByName.Count == 0)
        {
            foreach (FieldInfo field in typeof(RewiredActions).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!field.IsLiteral || field.FieldType != typeof(int))
                {
                    continue;
                }
                int id = (int)field.GetRawConstantValue();
                actionIdsByName[field.Name] = id;
                var info = field.GetCustomAttribute<ActionIdFieldInfoAttribute>();
                if (info != null && !string.IsNullOrEmpty(info.friendlyName) && !actionIdsByName.ContainsKey(info.friendlyName))
                {
                    actionIdsByName[info.friendlyName] = id;
                }
            }
        }
        return actionIdsByName.TryGetValue(actionName, out int actionId) ? actionId : -1;
    }

    private InputEventSystem Events()
    {
        if (eventSystem == null)
        {
            Initialize();
        }
        return eventSystem;
    }

    /// <summary>
    /// Starts tracking a button the first time it is asked about.
    /// </summary>
    private ButtonTrack Track(int actionId)
    {
        if (!buttons.TryGetValue(actionId, out ButtonTrack track))
        {
            track = new ButtonTrack();
            bool down = player != null && player.GetButton(actionId);
            track.down = down;
            track.downPreviousFrame = down;
            track.pressStart = Time.unscaledTime;
            buttons.Add(actionId, track);
        }
        return track;
    }

    private void UpdateButtons()
    {
        if (lastTrackedFrame == Time.frameCount)
        {
            return;
        }
        lastTrackedFrame = Time.frameCount;
        float now = Time.unscaledTime;
        foreach (KeyValuePair<int, ButtonTrack> pair in buttons)
        {
            ButtonTrack track = pair.Value;
            track.downPreviousFrame = track.down;
            track.heldPreviousFrame = track.down ? lastTrackedTime - track.pressStart : 0f;
            bool down = player.GetButton(pair.Key);
            if (down && !track.down)
            {
                track.pressStart = now;
            }
            else if (!down && track.down)
            {
                track.lastPressLength = now - track.pressStart;
                track.releaseFrame = Time.frameCount;
            }
            track.down = down;
        }
        lastTrackedTime = now;
    }
}
