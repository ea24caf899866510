/*
 * Inspects and drives the elements of a Rewired player's custom controllers at runtime. DoStart
 * finds the player by the injected name, collects its custom controller tags and selects the first
 * controller. It then reads that controller's axis and button element lists, lays out three
 * side-by-side panels and enables input on OnGUIControllerForRewired, which DoEnd disables again.
 * On each GUI pass the axis and button panels read live values from the current controller, and an
 * element in edit mode pushes its edited value through OnGUIControllerForRewired. The third panel
 * picks another custom controller by tag and swaps it in.
 */
using Rewired;
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Allow inspect Rewired Inputs Actions. 
    /// </summary>
    public class RewiredInputDebugWindow : BaseWindow
    {
        private enum SelectionGrid
        {
            Rewired,
            InputService,
        }

        [Inject]
        private IInputService _inputService;

        /// <summary>
        /// Named binding: the value comes from the Zenject binding with this id and names the
        /// Rewired player looked up in DoStart.
        /// </summary>
        [Inject(Id = "InputPlayerName")]
        private string inputPlayerName;

        private Player player;

        private Vector2 scroll = Vector2.zero;

        private Vector2 scrollPositionAxis = Vector2.zero;
        private Vector2 scrollPositionButtons = Vector2.zero;
        private Vector2 scrollPositionControllers = Vector2.zero;

        /// <summary>
        /// Panel rectangles; DoStart rewrites the x, y and width of the buttons and controllers
        /// panels so that all three sit in a row.
        /// </summary>
        private Rect axisScreen = new Rect(0, 0, 350, 500);
        private Rect buttonsScreen = new Rect(0, 0, 500, 500);
        private Rect gridScreen = new Rect(0, 0, 500, 200);
        private Rect controllersScreen = new Rect(0, 0, 500, 200);

        private List<InputAction> axis;
        private List<InputAction> buttons;
        /// <summary>
        /// Element identifiers of the current controller, rebuilt whenever the controller changes.
        /// </summary>
        private List<ControllerElementIdentifier> _axises;
        private List<ControllerElementIdentifier> _buttons;

        [ActionIdProperty(typeof(RewiredActions))]
        private List<int> idsAlwaysTrue = new List<int>();
        private List<InputAction> actionsAlwaysTrue = new List<InputAction>();

        private SelectionGrid selectionGrid = SelectionGrid.Rewired;
        /// <summary>
        /// Tags of the player's custom controllers, in the order Rewired lists them; the toolbar
        /// index points into this list.
        /// </summary>
        private List<string> _controllersNames = new List<string>();
        private string axisSearch = string.Empty, buttonSearch = string.Empty;
        private InputAction _currentModifiedAction = null;
        /// <summary>
        /// Elements currently being edited, if any; because each is a single id, only one button
        /// and one axis can be in edit mode at a time.
        /// </summary>
        private int? _currentModifiedButtonID = null;
        private int? _currentModifiedAxisID = null;
        /// <summary>
        /// Toolbar selection; it only takes effect when Update Custom Controller is pressed.
        /// </summary>
        private int _selectedController = 0;
        private CustomController _currentController = null;

        protected override Vector2 WindowSize()
        {
            return new Vector2(1500, 800);
        }

        protected override void DoStart()
        {

            axisSearch = buttonSearch = string.Empty;
            // Requires that a player with this name exists and has at least one custom controller,
            // since the first one is taken below.
            player = ReInput.players.GetPlayer(inputPlayerName);
            _controllersNames = new List<string>();
            player.controllers.CustomControllers.ToList().ForEach(x => { _controllersNames.Add(x.tag); });
            _currentController = player.controllers.CustomControllers[0];

            _axises = ((ControllerWithAxes)_currentController).AxisElementIdentifiers.ToList();
            _buttons = ((Controller)_currentController).ButtonElementIdentifiers.ToList();

            // With axisScreen at x 0 and width 350, buttonsScreen becomes x 0 + 350 + 20 = 370
            // with width 350, and controllersScreen then becomes x 370 + 350 + 20 = 740, also with
            // width 350; each panel keeps its own height.
            CalculateRectAtTheRight(axisScreen, ref buttonsScreen, 20);
            CalculateRectAtTheRight(buttonsScreen, ref controllersScreen, 20);

            // The helper is given the controller first and then switched on; DoEnd switches it off
            // again.
            OnGUIControllerForRewired.Instance.UpdateController(_currentController);
            OnGUIControllerForRewired.Instance.EnableGetInputs(true);
        }

        protected override void DoEnd()
        {
            // The base end logic runs first, then input feeding stops and any pending edit is
            // dropped.
            base.DoEnd();

            OnGUIControllerForRewired.Instance.EnableGetInputs(false);
            _currentModifiedAction = null;
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            PrintRewiredWindow();

            GUILayout.EndScrollView();
        }

        private void PrintRewiredWindow()
        {
            DrawAxisWindow(ref scrollPositionAxis, ref axisSearch, _axises, axisScreen, "Axis");
            DrawButtonsWindow(ref scrollPositionButtons, ref buttonSearch, _buttons, buttonsScreen, "Buttons");
            DrawCustomControllersWindow(ref scrollPositionControllers, controllersScreen, "Available Custom Controllers");
        }


        private void DrawCustomControllersWindow(ref Vector2 scrollPosition, Rect screenRect, string windowName)
        {
            GUILayout.BeginArea(screenRect, windowName, GUI.skin.GetStyle("Box"));
            GUILayout.Space(20);
            GUILayout.BeginVertical();
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            // Changing the toolbar only records the index.
            _selectedController = GUILayout.Toolbar(_selectedController, _controllersNames.ToArray());
            GUILayout.EndScrollView();
            GUILayout.Label("Current Custom Controller " + _currentController.name);
            if (GUILayout.Button("Update Custom Controller"))
                UpdateCustomController(player.controllers.GetControllerWithTag<CustomController>(_controllersNames[_selectedController]));


            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        private void DrawAxis(ControllerElementIdentifier axis)
        {
            // Read from the controller on every pass, so the label shows the live value, including
            // edits.
            float value = GetControllerAxisValue(axis.id);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Edit Value", GUILayout.ExpandWidth(false)))
                _currentModifiedAxisID = axis.id;
            GUILayout.Label(axis.name + ": " + value.ToString("f2"));

            // Comparing an int with a null int? yields false, so no axis is in edit mode after OK
            // is pressed.
            if (axis.id == _currentModifiedAxisID)
            {
                value = GUILayout.HorizontalSlider(value, -1.0f, 1.0f);
                // The slider value is sent to the helper on every pass, even when unchanged, until
                // OK is pressed.
                OnGUIControllerForRewired.Instance.SetAxis(axis, value);

                if (GUILayout.Button("OK"))
                    _currentModifiedAxisID = null;
            }
            GUILayout.EndHorizontal();
        }

        private void DrawButton(ControllerElementIdentifier button)
        {
            bool value = GetControllerButtonValue(button.id);
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Edit Value", GUILayout.ExpandWidth(false)))
                _currentModifiedButtonID = button.id;

            // Buttons have no OK; a button stays in edit mode until Edit Value is pressed on
            // another button.
            if (button.id == _currentModifiedButtonID)
            {
                value = GUILayout.Toggle(value, button.name);
                OnGUIControllerForRewired.Instance.SetButton(button, value);

            }
            else
                GUILayout.Label(button.name + ": " + value.ToString());

            GUILayout.EndHorizontal();
        }

        private void DrawAxisWindow(ref Vector2 scrollPosition, ref string stringSearch, List<ControllerElementIdentifier> actionList, Rect screenRect, string windowName)
        {
            GUI.backgroundColor = Color.white;
            GUILayout.BeginArea(screenRect, windowName, GUI.skin.GetStyle("Box"));
            GUILayout.Space(20);

            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            // With an empty list, the panel draws only its title and an empty scroll view.
            if (actionList.Count > 0)
            {
                actionList.ForEach(action =>
                {
                    DrawAxis(action);
                });
                screenRect.height = GUILayoutUtility.GetLastRect().yMax + 40;
            }

            GUILayout.EndScrollView();

            GUILayout.EndArea();
        }

        private void DrawButtonsWindow(ref Vector2 scrollPosition, ref string stringSearch, List<ControllerElementIdentifier> actionList, Rect screenRect, string windowName)
        {
            GUI.backgroundColor = Color.white;
            GUILayout.BeginArea(screenRect, windowName, GUI.skin.GetStyle("Box"));
            GUILayout.Space(20);

            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            if (actionList.Count > 0)
            {
                actionList.ForEach(action =>
                {
                    DrawButton(action);
                });
                screenRect.height = GUILayoutUtility.GetLastRect().yMax + 40;
            }

            GUILayout.EndScrollView();

            GUILayout.EndArea();
        }
        private void CalculateRectAtTheRight(Rect original, ref Rect target, float horizontalOffset)
        {
            target.x = original.x + original.width + horizontalOffset;
            target.width = original.width;
            target.y = original.y;
        }

        /// <summary>
        /// Places target directly below original with the same x and width; for example, below
        /// axisScreen with an offset of 20 it would start at y 0 + 500 + 20 = 520.
        /// </summary>
        private void CalculateRectAtTheBottom(Rect original, ref Rect target, float verticalOffset)
        {
            target.x = original.x;
            target.width = original.width;
            target.y = original.y + original.height + verticalOffset;
        }


        #region Custom Controllers Methods
        private float GetControllerAxisValue(int id)
        {
            // Reads the value by element id through a cast of the current custom controller to a
            // Rewired base type.
            return ((ControllerWithAxes)_currentController).GetAxisById(id);
        }

        private bool GetControllerButtonValue(int id)
        {
            return ((Controller)_currentController).GetButtonById(id);
        }

        /// <summary>
        /// The helper is switched to the new controller before the element lists are rebuilt, so
        /// the next pass draws the new controller's axes and buttons.
        /// </summary>
        private void UpdateCustomController(CustomController customController)
        {
            _currentController = customController;
            OnGUIControllerForRewired.Instance.UpdateController(customController);
            _axises.Clear();
            _buttons.Clear();
            _axises = ((ControllerWithAxes)_currentController).AxisElementIdentifiers.ToList();
            _buttons = ((Controller)_currentController).ButtonElementIdentifiers.ToList();
        }
        #endregion
    }
}
