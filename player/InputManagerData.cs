using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired;
using Rewired.Dev;

namespace Player
{
    /// <summary>
    /// What the scene's Rewired Input Manager held: the actions (the project's action ids of <see cref="RewiredActions"/>,
    /// in their categories, which are also the map categories after the default one; the pedals, the wheel, the handbrake and the machinery's boom and bucket are axes, every other action a button) and the custom
    /// controllers that the project's own code feeds, each with one map (in the default category) from an element to each action it can give: the
    /// scripted events ("FalseEvents") press buttons, the instructor's events ("Net") press the buttons of the instructor's
    /// commands, the on-screen controls ("OnGUI") set buttons and axes.
    /// </summary>
    public static class InputManagerData
    {
        private static readonly int[] Axes = { RewiredActions.Vehicle_Brake, RewiredActions.Vehicle_Throttle, RewiredActions.Vehicle_Clutch, RewiredActions.Vehicle_Wheel, RewiredActions.Vehicle_Handbrake, RewiredActions.Machinery_Boom, RewiredActions.Machinery_Bucket };

        /// <summary>
        /// The categories of the instructor's command panels (a PI button sends its action as a PI event): the breakdowns, the
        /// weather and the traffic, the driver's condition, the passengers' requests and the cargo.
        /// </summary>
        private static readonly string[] InstructorCategories = { "Vehicle Breakdowns", "Environment", "Traffic", "User", "Passenger", "Cargo" };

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
            // The Net controller's map: the instructor's commands (those categories and the commands the simulator's PI input
            // proxies read, ActionControl); a PI event of an action outside it finds no button.
            HashSet<int> commands = new HashSet<int>(mapping.Actions.Where(a => InstructorCategories.Contains(mapping.MapCategories[a.categoryId].name)).Select(a => a.id)
                .Concat(System.Enum.GetValues(typeof(ActionControl)).Cast<int>()));
            mapping.DefineCustomController("Net", buttons.Where(b => commands.Contains(b.Item2)), new List<(string, int)>());
            mapping.DefineCustomController("OnGUI", buttons, axes);
        }
    }
}
