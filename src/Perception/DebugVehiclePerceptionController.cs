/*
 * Debug overlay for a vehicle's perception, drawn with Unity's immediate-mode GUI. Start looks up
 * the ConsciousnessController and IVehiclePerceptionController on the same GameObject and
 * subscribes to Y-button presses, which flip the show flag. PrintConsciousness lists the stimuli
 * held by the consciousness controller in one scrollable panel. PrintController walks the
 * perception controller's sensor flags in a second panel through the Print* helpers, each of which
 * stops early when its sensor is disabled. The GUILayout calls are only valid during an OnGUI
 * pass, and every Begin call must be matched by its End in the same pass.
 */
using Perception.Sensor;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace Perception
{
    public class DebugVehiclePerceptionController : MonoBehaviour
    {
        [Inject] private IInputService inputService;

        /// <summary>
        /// Scroll offsets for the two panels are kept as fields because BeginScrollView returns the
        /// updated offset each pass, and that offset must be fed back on the next pass to keep the
        /// scroll position.
        /// </summary>
        private Vector2 positionCons = Vector2.zero;
        private Vector2 positionController = Vector2.zero;

        private ConsciousnessController consciousnessController;
        private IVehiclePerceptionController perceptionController;

        private bool show;

        /// <summary>
        /// Both lookups search this GameObject only. PrintConsciousness copes with a missing
        /// consciousness controller, but the helpers that read perceptionController use it
        /// directly, so that component must be present. inputService must already be injected when
        /// Start runs.
        /// </summary>
        private void Start()
        {
            consciousnessController = GetComponent<ConsciousnessController>();
            perceptionController = GetComponent<IVehiclePerceptionController>();
            inputService.SubscribeButtonPressed(OnButtonPressed, (int)XboxInputDefinition.XboxButton.Y);
        }

        /// <summary>
        /// Unsubscribes with the same handler and button id used in Start, so the matching
        /// subscription is removed and the input service stops holding this destroyed component's
        /// handler.
        /// </summary>
        private void OnDestroy()
        {
            inputService.UnsubscribeButtonPressed(OnButtonPressed, (int)XboxInputDefinition.XboxButton.Y);
        }

        /// <summary>
        /// Each press inverts the flag, so two presses bring it back to where it started.
        /// </summary>
        private void OnButtonPressed(InputEventData inputEventData)
        {
            show = !show;
        }

        private void PrintConsciousness()
        {
            GUILayout.BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0.05f, 0.05f, 0.25f, 0.6f));

            // This branch still calls EndArea before returning so BeginArea and EndArea stay
            // paired; returning without it would unbalance the GUI layout for that pass.
            if (ObjectUtil.IsNull(consciousnessController))
            {
                PrintLabel("Consciousness Dummy", "");
                GUILayout.EndArea();
                return;
            }

            positionCons = GUILayout.BeginScrollView(positionCons, GUI.skin.box);

            RuntimeOnGUIUtils.PrintTitle("Entities Detected");
            // Each of the four sections prints one boxed row per stimulus; an empty collection
            // prints only its title.
            foreach (Stimulus.SightStimulus s in consciousnessController.GetSightStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(s.Name + " : Visible: " + s.isVisible);
                GUILayout.EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Priority Signals Detected");
            foreach (Stimulus.PrioritySignalStimulus p in consciousnessController.GetTrafficSignalStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(p.signalType + " : " + p.Status);
                GUILayout.EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Reserved Nodes Detected");
            foreach (Stimulus.TrafficReservedNodeStimulus t in consciousnessController.GetTrafficNodeStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(t.Node + " : Pedestrian: " + t.PedestrianNode);
                GUILayout.EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Vehicles Detected");
            foreach (Stimulus.TrafficVehicleStimulus v in consciousnessController.GetTrafficVehicleStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(v.VehicleType + " : Distance: " + v.Distance);
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        private void PrintController()
        {
            // The first argument, 0.3, equals the consciousness panel's first argument 0.05 plus
            // its third argument 0.25.
            GUILayout.BeginArea(RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0.3f, 0.05f, 0.25f, 0.6f));
            positionController = GUILayout.BeginScrollView(positionController, GUI.skin.box);

            // The sections are stacked in this order inside one scroll view.
            PrintBlindSpotSensor();
            PrintPriority();
            PrintRoad();
            PrintParkingSensor();

            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        /// <summary>
        /// Lane state appears only when the road sensor is enabled; otherwise the single row "Road
        /// Enabled: False" is drawn in red.
        /// </summary>
        private void PrintRoad()
        {
            PrintLabel("Road Enabled: ", perceptionController.IsRoadSensorEnabled);
            if (!perceptionController.IsRoadSensorEnabled)
            {
                return;
            }
            PrintLabel("Is In Correct Lane: ", perceptionController.IsInCorrectLane);
        }

        /// <summary>
        /// Stop and traffic-light details are nested, so their status rows appear only when that
        /// signal is detected. The reserved-node, pedestrian and emergency rows always show once
        /// the priority sensor is enabled.
        /// </summary>
        private void PrintPriority()
        {
            PrintLabel("Priority Enabled: ", perceptionController.IsPrioritySensorEnabled);
            if (!perceptionController.IsPrioritySensorEnabled)
            {
                return;
            }

            PrintLabel("Stop: ", perceptionController.HasStop);
            if (perceptionController.HasStop)
            {
                PrintLabel("Stop Status: ", perceptionController.CurrentStopStatus.ToString());
            }

            PrintLabel("Traffic Light: ", perceptionController.HasTrafficLight);
            if (perceptionController.HasTrafficLight)
            {
                PrintLabel("Traffic Light Status: ", perceptionController.CurrentTrafficLightStatus.ToString());
                PrintLabel("Traffic Light Color: ", perceptionController.TrafficLightColor.ToString());
            }

            PrintLabel("Reserved Node: ", perceptionController.HasSteppedOnReservedNode);
            PrintLabel("Pedestrian Node: ", perceptionController.HasSteppedOnPedestrianCrossing);
            PrintLabel("Emergency Vehicle: ", perceptionController.HasEmergencyVehicleBehind);
            if (perceptionController.HasEmergencyVehicleBehind)
            {
                PrintLabel("Emergency Vehicle Distance: ", perceptionController.EmergencyVehicleDistance.ToString());
            }
        }

        private void PrintBlindSpotSensor()
        {
            PrintLabel("Blind Spot Enabled: ", perceptionController.IsBlindSpotSensorEnabled);
            if (!perceptionController.IsBlindSpotSensorEnabled)
            {
                return;
            }
            PrintLabel("Blind spot: ", perceptionController.IsEntityInBlindSpot);
            PrintLabel("Blind spot on the left: ", perceptionController.IsEntityInBlindSpotOnTheLeft);
            PrintLabel("Blind spot on the right: ", perceptionController.IsEntityInBlindSpotOnTheRight);
        }

        /// <summary>
        /// There are three nested levels: enabled, then activated, then entity present, and the
        /// distance row needs all three. With left 1.234, right 0.5 and comparer -1 the row reads
        /// "Distance: Left 1.23 | Right 0.50 | Comparer -1".
        /// </summary>
        private void PrintParkingSensor()
        {
            PrintLabel("Parking Enabled: ", perceptionController.IsParkingSensorEnabled);
            if (!perceptionController.IsParkingSensorEnabled)
            {
                return;
            }

            PrintLabel("Is Parking Sensor Activated: ", perceptionController.IsParkingSensorActivated);
            if (perceptionController.IsParkingSensorActivated)
            {
                PrintLabel("Is Entity in Parking Sensor: ", perceptionController.IsEntityInParkingSensor);
                if (perceptionController.IsEntityInParkingSensor)
                {
                    var left = perceptionController.LeftDistanceDetectedInParkingSensor;
                    var right = perceptionController.RightDistanceDetectedInParkingSensor;
                    var compareValue = perceptionController.ParkingSensorDistanceComparer;
                    string distanceAllInfo = string.Format("Left {0:f2} | Right {1:f2} | Comparer {2}", left, right, compareValue);
                    PrintLabel("Distance: ", distanceAllInfo);
                }
            }
        }

        /// <summary>
        /// The row is green for true and red for false, and the value is appended as "True" or
        /// "False". Resetting contentColor to white afterwards stops the tint from carrying into
        /// later rows, including rows drawn by the string overload.
        /// </summary>
        private void PrintLabel(string name, bool value)
        {
            GUI.contentColor = value == true ? Color.green : Color.red;
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(name + value);
            GUILayout.EndHorizontal();
            GUI.contentColor = Color.white;
        }

        /// <summary>
        /// Draws with the current contentColor, which the bool overload leaves white.
        /// </summary>
        private void PrintLabel(string name, string value)
        {
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(name + value);
            GUILayout.EndHorizontal();
        }
    }
}
