/*
 * Gives a live editor for a handful of engine values and the first forward and reverse gear ratios
 * of a vehicle controller. Each draw renders one label and text field per value, parses the field
 * back through ParseOr and writes the result straight into the controller. An accepted edit
 * therefore takes effect on the vehicle at once, with no apply step.
 */
using UnityEngine;
using VehiclePhysics;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Edits engine and first-gear values on the first VPVehicleController found at start, or on
    /// a later draw while none is found, by typing into text fields.
    /// </summary>
    public class SelrozoDynamicsWindow : BaseWindow
    {
        private Vector2 scroll = Vector2.zero;

        private VPVehicleController vp;

        private Vector2 size = new Vector2(250, 200);
        /// <summary>
        /// size.x also sets the label column: half of 250 gives 125-pixel labels, and the rest of
        /// each row goes to the text field.
        /// </summary>
        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            vp = FindObjectOfType<VPVehicleController>();
        }

        protected override void PrintWindow()
        {
            // Unity's overloaded == also reports a destroyed controller as null, so once the
            // vehicle is removed the next draw searches for a new one; until one exists nothing is
            // drawn.
            if (vp == null)
            {
                vp = FindObjectOfType<VPVehicleController>();
                if (vp == null)
                {
                    return;
                }
            }

            scroll = GUILayout.BeginScrollView(scroll);

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Engine Friction Torque: ", GUILayout.Width(size.x * 0.5f));
            // The field is parsed back on every draw, so text that is not a number, an empty field
            // or a lone "-" keeps the previous value, and that row's change is lost.
            vp.engine.frictionTorque = ParseOr(GUILayout.TextField($"{vp.engine.frictionTorque}"), vp.engine.frictionTorque);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Engine Max RPM: ", GUILayout.Width(size.x * 0.5f));
            // The field is filled from the current value on each draw, so the controller, not the
            // field, holds the state between draws.
            vp.engine.maxRpm = ParseOr(GUILayout.TextField($"{vp.engine.maxRpm}"), vp.engine.maxRpm);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Engine Peak RPM: ", GUILayout.Width(size.x * 0.5f));
            vp.engine.peakRpm = ParseOr(GUILayout.TextField($"{vp.engine.peakRpm}"), vp.engine.peakRpm);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Engine Peak RPM Torque: ", GUILayout.Width(size.x * 0.5f));
            vp.engine.peakRpmTorque = ParseOr(GUILayout.TextField($"{vp.engine.peakRpmTorque}"), vp.engine.peakRpmTorque);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Engine Inertia: ", GUILayout.Width(size.x * 0.5f));
            vp.engine.inertia = ParseOr(GUILayout.TextField($"{vp.engine.inertia}"), vp.engine.inertia);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Gearbox Forward Gear Ratio (Element 0): ", GUILayout.Width(size.x * 0.5f));
            // Only element 0 of each ratio array is exposed, so both arrays need at least one
            // element when this runs.
            vp.gearbox.forwardGearRatios[0] = ParseOr(GUILayout.TextField($"{vp.gearbox.forwardGearRatios[0]}"), vp.gearbox.forwardGearRatios[0]);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Gearbox Reverse Gear Ratio (Element 0): ", GUILayout.Width(size.x * 0.5f));
            vp.gearbox.reverseGearRatios[0] = ParseOr(GUILayout.TextField($"{vp.gearbox.reverseGearRatios[0]}"), vp.gearbox.reverseGearRatios[0]);
            GUILayout.EndHorizontal();

            GUILayout.EndScrollView();
        }
    }
}
