// Stand-in for the Rewired input library: the Input Manager's actions and custom controllers, players whose getters read the enabled maps of their controllers once a frame; no device is attached.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }
    public enum InputActionType { Axis, Button }
    public enum InputActionEventType { Update, ButtonJustPressed, ButtonJustReleased, ButtonPressed, AxisActive, AxisJustActive, AxisInactive, AxisJustInactive }
    public enum UpdateLoopType { Update, FixedUpdate, OnGUI }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ActionIdPropertyAttribute : Attribute
    {
        public Type Type { get; }
        public ActionIdPropertyAttribute(Type type) { Type = type; }
    }

    public static class ReInput
    {
        /// <summary>
        /// Always true in this stub, unlike Rewired, where it stays false until the Input Manager
        /// has initialized.
        /// </summary>
        public static bool isReady => true;
        public static event Action InputSourceUpdateEvent;
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();

        // Each frame, before the scripts' updates, the custom controllers are fed (the input source update) and every
        // player reads its maps; a new world starts with no players and no subscribers.
        static ReInput()
        {
            FrameLoop.OnFrameStart += Update;
            FrameLoop.OnReset += () => { InputSourceUpdateEvent = null; players.Clear(); };
        }

        private static void Update()
        {
            InputSourceUpdateEvent?.Invoke();
            foreach (Player p in players.AllPlayers.ToArray()) p.Sample();
        }

        public sealed class PlayerHelper
        {
            private readonly List<Player> all = new List<Player>();
            public IList<Player> AllPlayers => all;
            /// <summary>
            /// An unknown name makes and adds a new player in this stub, and the int overload fills
            /// in players up to the id, unlike Rewired, which returns null for a player it does not
            /// know.
            /// </summary>
            public Player GetPlayer(string name)
            {
                Player p = all.FirstOrDefault(x => x.name == name);
                if (p == null) { p = new Player(all.Count, name); all.Add(p); }
                return p;
            }
            public Player GetPlayer(int id) { while (all.Count <= id) GetPlayer("Player" + all.Count); return all[id]; }
            internal void Clear() => all.Clear();
        }

        public sealed class MappingHelper
        {
            public IList<InputAction> Actions { get; } = new List<InputAction>();
            public IList<InputMapCategory> MapCategories { get; } = new List<InputMapCategory>();
            public IList<InputLayout> KeyboardLayouts { get; } = new List<InputLayout> { new InputLayout(0, "Default") };
            public IList<InputLayout> CustomControllerLayouts { get; } = new List<InputLayout> { new InputLayout(0, "Default") };
            public InputAction GetAction(int id) => Actions.FirstOrDefault(a => a.id == id);
            public InputAction GetAction(string name) => Actions.FirstOrDefault(a => a.name == name);
            private readonly Dictionary<string, CustomControllerDefinition> customControllers = new Dictionary<string, CustomControllerDefinition>();
            public int GetKeyboardLayoutId(string name) => LayoutId(KeyboardLayouts, name);

            /// <summary>
            /// Defines (or redefines) a custom controller of the Input Manager by its tag: its button and axis elements, each
            /// with the action it is mapped to in the controller's map.
            /// </summary>
            public void DefineCustomController(string tag, IEnumerable<(string element, int actionId)> buttons, IEnumerable<(string element, int actionId)> axes)
            {
                customControllers[tag] = new CustomControllerDefinition { buttons = buttons.ToList(), axes = axes.ToList() };
            }

            internal CustomControllerDefinition CustomController(string tag) => customControllers.TryGetValue(tag, out CustomControllerDefinition d) ? d : null;
            public int GetCustomControllerLayoutId(string name) => LayoutId(CustomControllerLayouts, name);
            internal int CategoryId(string name) { InputMapCategory c = MapCategories.FirstOrDefault(x => x.name == name); return c == null ? -1 : c.id; }
            private static int LayoutId(IList<InputLayout> list, string name) { InputLayout l = list.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase)); return l == null ? -1 : l.id; }
        }
    }

    internal sealed class CustomControllerDefinition
    {
        public List<(string element, int actionId)> buttons, axes;
    }

    public class InputMapCategory
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class InputLayout
    {
        public int id { get; set; }
        public string name { get; set; }
        public InputLayout(int id, string name) { this.id = id; this.name = name; }
    }

    public class InputAction
    {
        public int id { get; set; }
        public string name { get; set; }
        public InputActionType type { get; set; }
        public int categoryId { get; set; }
    }

    public struct InputActionEventData
    {
        public int actionId;
        public InputActionEventType eventType;
        public string actionName;
        internal float value;
        public bool GetButton() => value != 0f;
        public float GetAxis() => value;
    }

    public class ControllerElementIdentifier
    {
        public int id { get; set; }
        public string name { get; set; }
        public ControllerElementIdentifier(int id, string name) { this.id = id; this.name = name; }
    }

    public class ActionElementMap
    {
        public int actionId { get; set; }
        public int elementIdentifierId { get; set; }
    }

    public class ControllerMap
    {
        public int sourceMapId { get; set; }
        public int categoryId { get; set; }
        public int layoutId { get; set; }
        public bool enabled { get; set; }
        public ControllerType controllerType { get; set; }
        public int controllerId { get; set; }
        public IList<ActionElementMap> ButtonMaps { get; } = new List<ActionElementMap>();
        public IList<ActionElementMap> AxisMaps { get; } = new List<ActionElementMap>();
        public ActionElementMap GetFirstButtonMapWithAction(int actionId) => ButtonMaps.FirstOrDefault(m => m.actionId == actionId);
        /// <summary>
        /// Looks only at ButtonMaps, so an action mapped just to an axis gives false, unlike
        /// Rewired, which checks all element maps of the map.
        /// </summary>
        public bool ContainsAction(int actionId) => ButtonMaps.Any(m => m.actionId == actionId);
    }

    public abstract class Controller : IDisposable
    {
        private readonly Dictionary<int, bool> buttons = new Dictionary<int, bool>();
        public int id { get; set; }
        public string name { get; set; }
        public string tag { get; set; }
        public IList<ControllerElementIdentifier> ButtonElementIdentifiers { get; } = new List<ControllerElementIdentifier>();
        public bool GetButtonById(int id) => buttons.TryGetValue(id, out bool v) && v;
        protected void StoreButton(int id, bool value) { buttons[id] = value; }
        public void Dispose() { }
    }

    public abstract class ControllerWithAxes : Controller
    {
        private readonly Dictionary<int, float> axes = new Dictionary<int, float>();
        public IList<ControllerElementIdentifier> AxisElementIdentifiers { get; } = new List<ControllerElementIdentifier>();
        public float GetAxisById(int id) => axes.TryGetValue(id, out float v) ? v : 0f;
        protected void StoreAxis(int id, float value) { axes[id] = value; }
    }

    public sealed class CustomController : ControllerWithAxes
    {
        internal int AddElement(IList<ControllerElementIdentifier> list, string name)
        {
            ControllerElementIdentifier e = list.FirstOrDefault(x => x.name == name);
            if (e == null) { e = new ControllerElementIdentifier(ButtonElementIdentifiers.Count + AxisElementIdentifiers.Count, name); list.Add(e); }
            return e.id;
        }
        /// <summary>
        /// An element name the controller lacks adds a new element in this stub, whereas Rewired's
        /// custom controllers keep only the elements their definition lists.
        /// </summary>
        public void SetButtonValue(string name, bool value) { StoreButton(AddElement(ButtonElementIdentifiers, name), value); }
        public void SetButtonValueById(int id, bool value) { StoreButton(id, value); }
        public void SetAxisValue(string name, float value) { StoreAxis(AddElement(AxisElementIdentifiers, name), value); }
    }

    public class Player
    {
        public int id { get; }
        public string name { get; set; }
        public bool isPlaying { get; set; } = true;
        public readonly ControllerHelper controllers = new ControllerHelper();

        public Player(int id, string name) { this.id = id; this.name = name; }

        private Dictionary<int, float> current = new Dictionary<int, float>(), previous = new Dictionary<int, float>();
        private bool anyButton;
        private readonly List<(Action<InputActionEventData> callback, InputActionEventType type, int actionId)> delegates = new List<(Action<InputActionEventData>, InputActionEventType, int)>();

        public bool GetButton(int actionId) => Value(current, actionId) != 0f;
        public bool GetButtonDown(int actionId) => Value(current, actionId) != 0f && Value(previous, actionId) == 0f;
        public bool GetButtonUp(int actionId) => Value(current, actionId) == 0f && Value(previous, actionId) != 0f;
        public bool GetAnyButton() => anyButton;
        public float GetAxis(int actionId) => Value(current, actionId);

        /// <summary>
        /// updateLoop is ignored, so every delegate runs during the frame-start reading before the
        /// scripts' updates, whereas Rewired calls it in the update loop passed.
        /// </summary>
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId) { delegates.Add((callback, eventType, actionId)); }
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName)
        {
            InputAction action = ReInput.mapping.GetAction(actionName);
            if (action != null) AddInputEventDelegate(callback, updateLoop, eventType, action.id);
        }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback) { delegates.RemoveAll(d => d.callback == callback); }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, InputActionEventType eventType, int actionId) { delegates.RemoveAll(d => d.callback == callback && d.type == eventType && d.actionId == actionId); }

        private static float Value(Dictionary<int, float> values, int actionId) => values.TryGetValue(actionId, out float v) ? v : 0f;

        /// <summary>
        /// The frame's reading: each action's value from the enabled maps of the player's controllers (a pressed button
        /// gives 1; where several elements map one action the largest magnitude wins), then the event delegates whose
        /// condition the change from the last reading meets. A player that is not playing reads nothing.
        /// </summary>
        internal void Sample()
        {
            previous = current;
            current = new Dictionary<int, float>();
            anyButton = false;
            foreach (ControllerMap map in controllers.maps.GetAllMaps(ControllerType.Custom).Where(m => isPlaying && m.enabled))
            {
                CustomController c = controllers.CustomControllers[map.controllerId];
                foreach (ActionElementMap e in map.ButtonMaps)
                {
                    bool pressed = c.GetButtonById(e.elementIdentifierId);
                    anyButton |= pressed;
                    Put(e.actionId, pressed ? 1f : 0f);
                }
                foreach (ActionElementMap e in map.AxisMaps) Put(e.actionId, c.GetAxisById(e.elementIdentifierId));
            }
            foreach ((Action<InputActionEventData> callback, InputActionEventType type, int actionId) in delegates.ToArray())
            {
                float now = Value(current, actionId), before = Value(previous, actionId);
                if (Raised(type, now != 0f, before != 0f))
                {
                    try { callback(new InputActionEventData { actionId = actionId, eventType = type, actionName = ReInput.mapping.GetAction(actionId)?.name, value = now }); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        private void Put(int actionId, float value)
        {
            if (!current.TryGetValue(actionId, out float v) || Math.Abs(value) > Math.Abs(v)) current[actionId] = value;
        }

        private static bool Raised(InputActionEventType type, bool now, bool before)
        {
            switch (type)
            {
                case InputActionEventType.ButtonJustPressed: case InputActionEventType.AxisJustActive: return now && !before;
                case InputActionEventType.ButtonJustReleased: case InputActionEventType.AxisJustInactive: return !now && before;
                case InputActionEventType.ButtonPressed: case InputActionEventType.AxisActive: return now;
                case InputActionEventType.AxisInactive: return !now;
                default: return true;
            }
        }

        public sealed class ControllerHelper
        {
            private readonly List<CustomController> custom = new List<CustomController>();
            public readonly MapHelper maps = new MapHelper();
            public IList<CustomController> CustomControllers => custom;
            // A custom controller that the Input Manager defines is given to the player on first request for its tag, with
            // its elements and its enabled map (in the default map category and layout); a tag it does not define has none.
            public T GetControllerWithTag<T>(string tag) where T : Controller
            {
                if (!typeof(T).IsAssignableFrom(typeof(CustomController))) return null;
                CustomController c = custom.FirstOrDefault(x => x.tag == tag);
                CustomControllerDefinition definition = ReInput.mapping.CustomController(tag);
                if (c == null && definition != null)
                {
                    c = new CustomController { id = custom.Count, name = tag, tag = tag };
                    custom.Add(c);
                    ControllerMap map = new ControllerMap { controllerType = ControllerType.Custom, controllerId = c.id, enabled = true };
                    maps.Add(map);
                    foreach ((string element, int actionId) in definition.buttons)
                    {
                        map.ButtonMaps.Add(new ActionElementMap { actionId = actionId, elementIdentifierId = c.AddElement(c.ButtonElementIdentifiers, element) });
                    }
                    foreach ((string element, int actionId) in definition.axes)
                    {
                        map.AxisMaps.Add(new ActionElementMap { actionId = actionId, elementIdentifierId = c.AddElement(c.AxisElementIdentifiers, element) });
                    }
                }
                return c as T;
            }
        }

        public sealed class MapHelper
        {
            private readonly List<ControllerMap> all = new List<ControllerMap>();
            private IEnumerable<ControllerMap> Where(ControllerType type, int categoryId, int layoutId) => all.Where(m => m.controllerType == type && m.categoryId == categoryId && m.layoutId == layoutId);
            internal void Add(ControllerMap map) => all.Add(map);
            public IEnumerable<ControllerMap> GetAllMaps() => all;
            public IEnumerable<ControllerMap> GetAllMaps(ControllerType type) => all.Where(m => m.controllerType == type);
            public ControllerMap[] GetAllMapsInCategory(string categoryName) => all.Where(m => m.categoryId == ReInput.mapping.CategoryId(categoryName)).ToArray();
            public void SetMapsEnabled(bool state, ControllerType type, int categoryId, int layoutId) { foreach (ControllerMap m in Where(type, categoryId, layoutId)) m.enabled = state; }
            public void SetMapsEnabled(bool state, ControllerType type, string categoryName, string layoutName)
            {
                int layout = type == ControllerType.Custom ? ReInput.mapping.GetCustomControllerLayoutId(layoutName) : ReInput.mapping.GetKeyboardLayoutId(layoutName);
                SetMapsEnabled(state, type, ReInput.mapping.CategoryId(categoryName), layout);
            }
            public void SetAllMapsEnabled(bool state, ControllerType type) { foreach (ControllerMap m in all.Where(m => m.controllerType == type)) m.enabled = state; }
        }
    }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }
}
