// Stand-in for the Rewired input library: players, controllers and maps that keep values; no device is attached, nothing is pressed.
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
        public static void RaiseInputSourceUpdate() { InputSourceUpdateEvent?.Invoke(); }

        public sealed class PlayerHelper
        {
            private readonly List<Player> all = new List<Player>();
            public IList<Player> AllPlayers => all;
            public IList<Player> Players => all;
            public int playerCount => all.Count;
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
            public IList<InputCategory> MapCategories { get; } = new List<InputCategory>();
            public IList<InputLayout> KeyboardLayouts { get; } = new List<InputLayout> { new InputLayout(0, "Default") };
            public IList<InputLayout> CustomControllerLayouts { get; } = new List<InputLayout> { new InputLayout(0, "Default") };
            public InputAction GetAction(int id) => Actions.FirstOrDefault(a => a.id == id);
            public InputAction GetAction(string name) => Actions.FirstOrDefault(a => a.name == name);
            public int GetKeyboardLayoutId(string name) => LayoutId(KeyboardLayouts, name);
            public int GetCustomControllerLayoutId(string name) => LayoutId(CustomControllerLayouts, name);
            public int GetMapCategoryId(string name) { InputCategory c = MapCategories.FirstOrDefault(x => x.name == name); return c == null ? -1 : c.id; }
            private static int LayoutId(IList<InputLayout> list, string name) { InputLayout l = list.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase)); return l == null ? -1 : l.id; }
        }
    }

    public class InputCategory
    {
        public int id { get; set; }
        public string name { get; set; }
        public string descriptiveName { get; set; }
    }

    public class InputMapCategory : InputCategory { }

    public class InputLayout
    {
        public int id { get; set; }
        public string name { get; set; }
        public string descriptiveName { get; set; }
        public InputLayout(int id, string name) { this.id = id; this.name = name; descriptiveName = name; }
    }

    public class InputAction
    {
        public int id { get; set; }
        public string name { get; set; }
        public string descriptiveName { get; set; }
        public InputActionType type { get; set; }
        public int categoryId { get; set; }
    }

    public struct InputActionEventData
    {
        public Player player;
        public int actionId;
        public InputActionEventType eventType;
        public UpdateLoopType updateLoop;
        public string actionName;
        public string actionDescriptiveName;
        public bool GetButton() => false;
        public bool GetButtonDown() => false;
        public bool GetButtonUp() => false;
        public float GetAxis() => 0f;
        public float GetAxisPrev() => 0f;
        public float GetAxisDelta() => 0f;
    }

    public class ControllerElementIdentifier
    {
        public int id { get; set; }
        public string name { get; set; }
        public ControllerElementIdentifier(int id, string name) { this.id = id; this.name = name; }
    }

    public class ActionElementMap
    {
        public int id { get; set; }
        public int actionId { get; set; }
        public int elementIdentifierId { get; set; }
        public string elementIdentifierName { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class ControllerMap
    {
        public int id { get; set; }
        public int categoryId { get; set; }
        public int layoutId { get; set; }
        public bool enabled { get; set; }
        public ControllerType controllerType { get; set; }
        public int controllerId { get; set; }
        public string name { get; set; }
        public IList<ActionElementMap> AllMaps => ButtonMaps.Concat(AxisMaps).ToList();
        public IList<ActionElementMap> ButtonMaps { get; } = new List<ActionElementMap>();
        public IList<ActionElementMap> AxisMaps { get; } = new List<ActionElementMap>();
        public ActionElementMap GetFirstButtonMapWithAction(int actionId) => ButtonMaps.FirstOrDefault(m => m.actionId == actionId);
        public ActionElementMap GetFirstElementMapWithAction(int actionId) => AllMaps.FirstOrDefault(m => m.actionId == actionId);
        public bool ContainsAction(int actionId) => AllMaps.Any(m => m.actionId == actionId);
    }

    public abstract class Controller : IDisposable
    {
        public enum PolicyFlag { None = 0, All = ~0 }
        private readonly Dictionary<int, bool> buttons = new Dictionary<int, bool>();
        public int id { get; set; }
        public string name { get; set; }
        public string tag { get; set; }
        public bool enabled { get; set; } = true;
        public bool isConnected { get; set; }
        public abstract ControllerType type { get; }
        public IList<ControllerElementIdentifier> ButtonElementIdentifiers { get; } = new List<ControllerElementIdentifier>();
        public int buttonCount => ButtonElementIdentifiers.Count;
        public bool GetButtonById(int id) => buttons.TryGetValue(id, out bool v) && v;
        public bool GetButton(int index) => index >= 0 && index < ButtonElementIdentifiers.Count && GetButtonById(ButtonElementIdentifiers[index].id);
        public bool GetAnyButton() => buttons.Values.Any(v => v);
        public bool GetAnyButtonDown() => false;
        protected void StoreButton(int id, bool value) { buttons[id] = value; }
        public void ClearPolicy(PolicyFlag flags) { }
        public void StopConnection() { isConnected = false; }
        public void Dispose() { isConnected = false; }
    }

    public abstract class ControllerWithAxes : Controller
    {
        private readonly Dictionary<int, float> axes = new Dictionary<int, float>();
        public IList<ControllerElementIdentifier> AxisElementIdentifiers { get; } = new List<ControllerElementIdentifier>();
        public int axisCount => AxisElementIdentifiers.Count;
        public float GetAxisById(int id) => axes.TryGetValue(id, out float v) ? v : 0f;
        public float GetAxis(int index) => index >= 0 && index < AxisElementIdentifiers.Count ? GetAxisById(AxisElementIdentifiers[index].id) : 0f;
        protected void StoreAxis(int id, float value) { axes[id] = value; }
    }

    public sealed class Keyboard : Controller { public override ControllerType type => ControllerType.Keyboard; }
    public sealed class Mouse : ControllerWithAxes { public override ControllerType type => ControllerType.Mouse; }
    public sealed class Joystick : ControllerWithAxes { public override ControllerType type => ControllerType.Joystick; }

    public sealed class CustomController : ControllerWithAxes
    {
        public override ControllerType type => ControllerType.Custom;
        public int sourceControllerId { get; set; }
        private int ElementId(IList<ControllerElementIdentifier> list, string name)
        {
            ControllerElementIdentifier e = list.FirstOrDefault(x => x.name == name);
            if (e == null) { e = new ControllerElementIdentifier(ButtonElementIdentifiers.Count + AxisElementIdentifiers.Count, name); list.Add(e); }
            return e.id;
        }
        public void SetButtonValue(string name, bool value) { StoreButton(ElementId(ButtonElementIdentifiers, name), value); }
        public void SetButtonValue(int index, bool value) { if (index >= 0 && index < ButtonElementIdentifiers.Count) StoreButton(ButtonElementIdentifiers[index].id, value); }
        public void SetButtonValueById(int id, bool value) { StoreButton(id, value); }
        public void SetAxisValue(string name, float value) { StoreAxis(ElementId(AxisElementIdentifiers, name), value); }
        public void SetAxisValue(int index, float value) { if (index >= 0 && index < AxisElementIdentifiers.Count) StoreAxis(AxisElementIdentifiers[index].id, value); }
        public void SetAxisValueById(int id, float value) { StoreAxis(id, value); }
        public void ClearButtonValues() { }
        public void ClearAxisValues() { }
    }

    public class Player
    {
        public int id { get; }
        public string name { get; set; }
        public string descriptiveName { get; set; }
        public bool isPlaying { get; set; } = true;
        public readonly ControllerHelper controllers;

        public Player(int id, string name) { this.id = id; this.name = name; descriptiveName = name; controllers = new ControllerHelper(); }

        public bool GetButton(int actionId) => false;
        public bool GetButton(string actionName) => false;
        public bool GetButtonDown(int actionId) => false;
        public bool GetButtonDown(string actionName) => false;
        public bool GetButtonUp(int actionId) => false;
        public bool GetButtonUp(string actionName) => false;
        public bool GetButtonDoublePressDown(int actionId) => false;
        public bool GetNegativeButton(int actionId) => false;
        public bool GetNegativeButtonDown(int actionId) => false;
        public bool GetAnyButton() => false;
        public bool GetAnyButtonDown() => false;
        public float GetAxis(int actionId) => 0f;
        public float GetAxis(string actionName) => 0f;
        public float GetAxisRaw(int actionId) => 0f;
        public float GetAxisRaw(string actionName) => 0f;
        public float GetAxisPrev(int actionId) => 0f;
        public float GetAxisDelta(int actionId) => 0f;

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop) { }
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType) { }
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId) { }
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, string actionName) { }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback) { }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType) { }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, InputActionEventType eventType, int actionId) { }
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop, InputActionEventType eventType, int actionId) { }
        public void ClearInputEventDelegates() { }

        public sealed class ControllerHelper
        {
            private readonly List<CustomController> custom = new List<CustomController>();
            public readonly MapHelper maps = new MapHelper();
            public Keyboard Keyboard { get; } = new Keyboard { name = "Keyboard" };
            public Mouse Mouse { get; } = new Mouse { name = "Mouse" };
            public bool hasKeyboard => false;
            public bool hasMouse => false;
            public int joystickCount => 0;
            public IList<Joystick> Joysticks { get; } = new List<Joystick>();
            public IList<CustomController> CustomControllers => custom;
            public int customControllerCount => custom.Count;
            public IEnumerable<Controller> Controllers => new Controller[] { Keyboard, Mouse }.Concat(custom);
            public T GetControllerWithTag<T>(string tag) where T : Controller
            {
                if (typeof(T) != typeof(CustomController) && typeof(T) != typeof(Controller) && typeof(T) != typeof(ControllerWithAxes)) return null;
                CustomController c = custom.FirstOrDefault(x => x.tag == tag);
                if (c == null) { c = new CustomController { id = custom.Count, name = tag, tag = tag }; custom.Add(c); }
                return c as T;
            }
            public Controller GetController(ControllerType type, int id) => Controllers.FirstOrDefault(c => c.type == type && c.id == id);
            public T GetController<T>(int id) where T : Controller => Controllers.OfType<T>().FirstOrDefault(c => c.id == id);
            public CustomController GetCustomController(int id) => custom.FirstOrDefault(c => c.id == id);
            public void AddController(Controller controller, bool removeFromOtherPlayers) { if (controller is CustomController cc && !custom.Contains(cc)) custom.Add(cc); }
            public void RemoveController(Controller controller) { if (controller is CustomController cc) custom.Remove(cc); }
        }

        public sealed class MapHelper
        {
            private readonly List<ControllerMap> all = new List<ControllerMap>();
            public IEnumerable<ControllerMap> GetAllMaps() => all;
            public IEnumerable<ControllerMap> GetAllMaps(ControllerType type) => all.Where(m => m.controllerType == type);
            public ControllerMap[] GetAllMapsInCategory(string categoryName) => all.Where(m => m.categoryId == ReInput.mapping.GetMapCategoryId(categoryName)).ToArray();
            public ControllerMap[] GetAllMapsInCategory(int categoryId) => all.Where(m => m.categoryId == categoryId).ToArray();
            public ControllerMap GetMap(ControllerType type, int controllerId, int categoryId, int layoutId) => all.FirstOrDefault(m => m.controllerType == type && m.controllerId == controllerId && m.categoryId == categoryId && m.layoutId == layoutId);
            public void SetMapsEnabled(bool state, ControllerType type, int categoryId, int layoutId) { foreach (ControllerMap m in all.Where(m => m.controllerType == type && m.categoryId == categoryId && m.layoutId == layoutId)) m.enabled = state; }
            public void SetMapsEnabled(bool state, ControllerType type, string categoryName, string layoutName) { SetMapsEnabled(state, type, ReInput.mapping.GetMapCategoryId(categoryName), ReInput.mapping.GetKeyboardLayoutId(layoutName)); }
            public void SetMapsEnabled(bool state, ControllerType type, int categoryId) { foreach (ControllerMap m in all.Where(m => m.controllerType == type && m.categoryId == categoryId)) m.enabled = state; }
            public void SetMapsEnabled(bool state, string categoryName) { foreach (ControllerMap m in GetAllMapsInCategory(categoryName)) m.enabled = state; }
            public void SetMapsEnabled(bool state, int categoryId) { foreach (ControllerMap m in GetAllMapsInCategory(categoryId)) m.enabled = state; }
            public void SetAllMapsEnabled(bool state) { foreach (ControllerMap m in all) m.enabled = state; }
            public void SetAllMapsEnabled(bool state, Controller controller) { foreach (ControllerMap m in all.Where(m => m.controllerType == controller.type)) m.enabled = state; }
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
