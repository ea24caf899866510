// Stand-in for the Rewired input library: players, custom controllers and maps that keep values; no device is attached, nothing is pressed.
using System;
using System.Collections.Generic;
using System.Linq;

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
        public static bool isReady => true;
        public static event Action InputSourceUpdateEvent;
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();

        public sealed class PlayerHelper
        {
            private readonly List<Player> all = new List<Player>();
            public IList<Player> AllPlayers => all;
            public Player GetPlayer(string name)
            {
                Player p = all.FirstOrDefault(x => x.name == name);
                if (p == null) { p = new Player(all.Count, name); all.Add(p); }
                return p;
            }
            public Player GetPlayer(int id) { while (all.Count <= id) GetPlayer("Player" + all.Count); return all[id]; }
        }

        public sealed class MappingHelper
        {
            public IList<InputAction> Actions { get; } = new List<InputAction>();
            public IList<InputMapCategory> MapCategories { get; } = new List<InputMapCategory>();
            public IList<InputLayout> KeyboardLayouts { get; } = new List<InputLayout> { new InputLayout(0, "Default") };
            public IList<InputLayout> CustomControllerLayouts { get; } = new List<InputLayout> { new InputLayout(0, "Default") };
            public InputAction GetAction(int id) => Actions.FirstOrDefault(a => a.id == id);
            public InputAction GetAction(string name) => Actions.FirstOrDefault(a => a.name == name);
            public int GetKeyboardLayoutId(string name) => LayoutId(KeyboardLayouts, name);
            public int GetCustomControllerLayoutId(string name) => LayoutId(CustomControllerLayouts, name);
            internal int CategoryId(string name) { InputMapCategory c = MapCategories.FirstOrDefault(x => x.name == name); return c == null ? -1 : c.id; }
            private static int LayoutId(IList<InputLayout> list, string name) { InputLayout l = list.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase)); return l == null ? -1 : l.id; }
        }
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
        public bool GetButton() => false;
        public float GetAxis() => 0f;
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
        public int id { get; set; }
        public int sourceMapId { get; set; }
        public int categoryId { get; set; }
        public int layoutId { get; set; }
        public bool enabled { get; set; }
        public ControllerType controllerType { get; set; }
        public int controllerId { get; set; }
        public IList<ActionElementMap> ButtonMaps { get; } = new List<ActionElementMap>();
        public ActionElementMap GetFirstButtonMapWithAction(int actionId) => ButtonMaps.FirstOrDefault(m => m.actionId == actionId);
        public bool ContainsAction(int actionId) => ButtonMaps.Any(m => m.actionId == actionId);
    }

    public abstract class Controller : IDisposable
    {
        public enum PolicyFlag { None = 0, All = ~0 }
        private readonly Dictionary<int, bool> buttons = new Dictionary<int, bool>();
        public int id { get; set; }
        public string name { get; set; }
        public string tag { get; set; }
        public abstract ControllerType type { get; }
        public IList<ControllerElementIdentifier> ButtonElementIdentifiers { get; } = new List<ControllerElementIdentifier>();
        public bool GetButtonById(int id) => buttons.TryGetValue(id, out bool v) && v;
        protected void StoreButton(int id, bool value) { buttons[id] = value; }
        public void ClearPolicy(PolicyFlag flags) { }
        public void StopConnection() { }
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
        public override ControllerType type => ControllerType.Custom;
        private int ElementId(IList<ControllerElementIdentifier> list, string name)
        {
            ControllerElementIdentifier e = list.FirstOrDefault(x => x.name == name);
            if (e == null) { e = new ControllerElementIdentifier(ButtonElementIdentifiers.Count + AxisElementIdentifiers.Count, name); list.Add(e); }
            return e.id;
        }
        public void SetButtonValue(string name, bool value) { StoreButton(ElementId(ButtonElementIdentifiers, name), value); }
        public void SetButtonValueById(int id, bool value) { StoreButton(id, value); }
        public void SetAxisValue(string name, float value) { StoreAxis(ElementId(AxisElementIdentifiers, name), value); }
    }

    public class Player
    {
        public int id { get; }
        public string name { get; set; }
        public bool isPlaying { get; set; } = true;
        public readonly ControllerHelper controllers = new ControllerHelper();

        public Player(int id, string name) { this.id = id; this.name = name; }

        public bool GetButton(int actionId) => false;
        public bool GetButtonDown(int actionId) => false;
        public bool GetButtonUp(int actionId) => false;
        public bool GetAnyButton() => false;
        public float GetAxis(int actionId) => 0f;

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId) { }
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName) { }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback) { }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, InputActionEventType eventType, int actionId) { }

        public sealed class ControllerHelper
        {
            private readonly List<CustomController> custom = new List<CustomController>();
            public readonly MapHelper maps = new MapHelper();
            public IList<CustomController> CustomControllers => custom;
            // A custom controller is made on first request for its tag, with an empty map, as if the input manager had defined both.
            public T GetControllerWithTag<T>(string tag) where T : Controller
            {
                if (!typeof(T).IsAssignableFrom(typeof(CustomController))) return null;
                CustomController c = custom.FirstOrDefault(x => x.tag == tag);
                if (c == null) { c = new CustomController { id = custom.Count, name = tag, tag = tag }; custom.Add(c); maps.Add(new ControllerMap { controllerType = ControllerType.Custom, controllerId = c.id, enabled = true }); }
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
