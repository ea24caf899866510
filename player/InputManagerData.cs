using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired;
using Rewired.Dev;

namespace Player
{
    /// <summary>
    /// What the scene's Rewired Input Manager held: the actions (the project's action ids of <see cref="RewiredActions"/>,
    /// in their categories, which are also the map categories after the default one; the pedals, the wheel and the handbrake are axes, every other action a button) and the custom
    /// controllers that the project's own code feeds, each with one map (in the default category) from an element to each action it can give: the
    /// scripted events ("FalseEvents") and the instructor's events ("Net") press buttons, the on-screen controls
    /// ("OnGUI") set buttons and axes.
    /// </summary>
    public static class InputManagerData
    {
        private static readonly int[] Axes = { RewiredActions.Vehicle_Brake, RewiredActions.Vehicle_Throttle, RewiredActions.Vehicle_Clutch, RewiredActions.Vehicle_Wheel, RewiredActions.Vehicle_Handbrake };

        public static void Register()
        {
            ReInput.MappingHelper mapping = ReInput.mapping;
            mapping.Actions.Clear();
            mapping.MapCategories.Clear();
            mapping.MapCategories.Add(new InputMapCategory { id = 0, name = "Default" });
            foreach (FieldInfo field in typeof(RewiredActions).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
            {
                string category = field.GetCustomAttribute<ActionIdFieldInfoAttribute>()?.categoryName ?? "Default";
                InputMapCategory mapCategory = mapping.MapCategories.FirstOrDefault(c => c.name == category);
                if (mapCategory == null)
                {
                    mapCategory = new InputMapCategory { id = mapping.MapCategories.Count, name = category };
                    mapping.MapCategories.Add(mapCategory);
                }

                int id = (int)field.GetRawConstantValue();
                mapping.Actions.Add(new InputAction { id = id, name = field.Name, categoryId = mapCategory.id, type = Axes.Contains(id) ? InputActionType.Axis : InputActionType.Button });
            }

            List<(string, int)> buttons = mapping.Actions.Where(a => a.type == InputActionType.Button).Select(a => (a.name, a.id)).ToList();
            List<(string, int)> axes = mapping.Actions.Where(a => a.type == InputActionType.Axis).Select(a => (a.name, a.id)).ToList();
            mapping.DefineCustomController("FalseEvents", buttons, new List<(string, int)>());
            mapping.DefineCustomController("Net", buttons, new List<(string, int)>());
            mapping.DefineCustomController("OnGUI", buttons, axes);
        }
    }
}
