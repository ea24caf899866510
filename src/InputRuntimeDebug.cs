using Rewired;
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

/// <summary>
/// Class used to debug inputs in runtime. Could add values inputs and see inputs status in runtime.
/// </summary>
public class InputRuntimeDebug : MonoBehaviour
{
  [Inject(Id = "InputPlayerName")]
  private string inputPlayerName;
  [Inject]
  private IInputService inputService;

  /// <summary>
  /// Toggled at runtime by the action named in showWindowActionName.
  /// </summary>
  public bool drawInputDebug = false;
  public GUIStyle style;

  private Player player;
  private List<InputAction> axis;
  private List<InputAction> buttons;
  private bool setValues = false;
  /// <summary>
  /// Only the axis window position is public; the buttons and grid windows are placed to its right
  /// in Start.
  /// </summary>
  public Rect axisScreen = new Rect(100, 300, 500, 500);
  private Rect buttonsScreen = new Rect(100, 300, 500, 500);
  private Rect gridScreen = new Rect(100, 300, 500, 200);
  Vector2 scrollPositionAxis = Vector2.zero;
  Vector2 scrollPositionButtons = Vector2.zero;
  public string showWindowActionName = "InputDebug";

  [ActionIdProperty(typeof(RewiredActions))]
  public List<int> idsAlwaysTrue;
  public List<InputAction> actionsAlwaysTrue;

  string axisSearch;
  string buttonSearch;
  private SelectionGrid selectionGrid;

  private enum SelectionGrid
  {
    Rewired,
    InputService
  }

  /// <summary>
  /// Start this instance.
  /// </summary>
  void Start()
  {
    axisSearch = string.Empty;
    buttonSearch = string.Empty;
    player = ReInput.players.GetPlayer(inputPlayerName);
    // Registered by action name; the same delegate is removed in OnDisabled.
    player.AddInputEventDelegate(ShowWindow, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, showWindowActionName);
    axis = GetActionsByType(InputActionType.Axis);
    buttons = GetActionsByType(InputActionType.Button);
    // Must run after buttons is filled, because FindById searches that list.
    GetButtonsToTrue();

    // Buttons window goes 20 px right of the axis window; then the grid goes 20 px right of the
    // buttons window. With the default axis rect at x 100, width 500, buttons land at x 620 and
    // the grid at x 1140.
    CalculateRectAtTheRight(axisScreen, ref buttonsScreen, 20);
    CalculateRectAtTheRight(buttonsScreen, ref gridScreen, 20);
  }

  private void CalculateRectAtTheRight(Rect original, ref Rect target, float horizontalOffset)
  {
    target.x = original.x + original.width + horizontalOffset;
    target.width = original.width;
    target.y = original.y;
  }

  /// <summary>
  /// Gets the buttons what use to be stay in true value.
  /// </summary>
  private void GetButtonsToTrue()
  {
    actionsAlwaysTrue = new List<InputAction>();
    foreach (int id in idsAlwaysTrue)
    {
      // An id not found among button actions adds null to the list.
      actionsAlwaysTrue.Add(FindById(id));
    }
  }

  /// <summary>
  /// Finds the by identifier.
  /// </summary>
  /// <returns>The by identifier.</returns>
  /// <param name="id">Identifier.</param>
  private InputAction FindById(int id)
  {
    // Only button actions are searched, so axis ids are never found here.
    return buttons.Find(ia => ia.id == id);
  }

  /// <summary>
  /// Raises the disabled event.
  /// </summary>
  private void OnDisabled()
  {
    player.RemoveInputEventDelegate(ShowWindow);
  }

  /// <summary>
  /// Shows the input Rewired Window
  /// </summary>
  /// <param name="obj">Object.</param>
  private void ShowWindow(InputActionEventData obj)
  {
    drawInputDebug = !drawInputDebug;
  }

  /// <summary>
  /// Draw a window with the Rewired Debug info.
  /// </summary>
  /// <param name="scrollPosition">Scroll position.</param>
  /// <param name="stringSearch">Search text.</param>
  /// <param name="actionList">Action list.</param>
  /// <param name="screenRect">Screen rect.</param>
  /// <param name="windowName">Window name.</param>
  private void DrawWindow(ref Vector2 scrollPosition, ref string stringSearch, List<InputAction> actionList, Rect screenRect, string windowName)
  {
    GUI.backgroundColor = Color.white;
    GUILayout.BeginArea(screenRect, windowName, GUI.skin.GetStyle("Box"));
    GUILayout.Space(20);
    scrollPosition = GUILayout.BeginScrollView(scrollPosition);
    // The toggle is drawn in each window but shares one flag, so set mode applies to both.
    setValues = GUILayout.Toggle(setValues, "Use Set Mode");

    stringSearch = GUILayout.TextField(stringSearch);
    // Copied to a local because a ref parameter cannot be captured by the lambda below.
    string search = stringSearch;
    actionList.ForEach((action) =>
    {
      DrawInput(action, search);
    }
  );
    screenRect.height = GUILayoutUtility.GetLastRect().yMax + 40;
    GUILayout.EndScrollView();
    GUILayout.EndArea();
  }

  /// <summary>
  /// Gets the actions that match with <see cref="InputActionType" />
  /// </summary>
  /// <returns>The actions by type.</returns>
  /// <param name="actionType">Action type.</param>
  private List<InputAction> GetActionsByType(InputActionType actionType)
  {
    // Sorted by category id, then by name in descending order within a category.
    return ReInput.mapping.Actions.Where((inputAccion) => inputAccion.type == actionType)
                                      .OrderBy((inputAction) => inputAction.categoryId)
                                      .ThenByDescending((inputAction) => inputAction.name)
                                      .ToList();
  }

  /// <summary>
  /// Update every needed buttons to <c>true</c>
  /// </summary>
  private void Update()
  {
    // Runs every frame, forcing each listed action to true regardless of real input.
    foreach (var action in actionsAlwaysTrue)
    {
      OnGUIControllerForRewired.Instance.SetAction(action, true);
    }
  }

  /// <summary>
  /// Writes the Input value on the Window
  /// </summary>
  /// <param name="inputAction">Input action.</param>
  /// <param name="search">Search text.</param>
  private void DrawInput(InputAction inputAction, string search)
  {
    // An empty search shows every action; otherwise matching is a case-insensitive substring test.
    if (!inputAction.name.IndexOf(search, System.StringComparison.InvariantCultureIgnoreCase).Equals(-1) || string.IsNullOrEmpty(search))
    {
      if (inputAction.type == InputActionType.Axis)
      {
        var axis = GetAxis(inputAction.id);
        // Green marks an axis not near zero.
        GUI.color = !Mathf.Approximately(axis, 0) ? Color.green : Color.white;
        GUILayout.Label(inputAction.name + ": " + axis.ToString("f2"), style);
        if (setValues)
        {
          // In set mode the slider value, range -1 to 1, is written back every GUI pass, so the
          // shown axis is held at the slider position.
          axis = GUILayout.HorizontalSlider(axis, -1, 1);
          OnGUIControllerForRewired.Instance.SetAction(inputAction, axis);
        }
      }
      else
      {
        bool isPress = GetButton(inputAction.id);
        GUI.color = isPress   ? Color.green : Color.white;
        if (setValues)
        {
          isPress = GUILayout.Toggle(isPress, inputAction.name);
          // In set mode the toggle state is written back every GUI pass, holding the button at
          // that state.
          OnGUIControllerForRewired.Instance.SetAction(inputAction, isPress);
        }
        else
          GUILayout.Label(inputAction.name + ": " + isPress, style);
      }

      GUI.color = Color.white;
    }
  }

  #region Obtain Information
  /// <summary>
  /// Gets the axis value to debug.
  /// </summary>
  /// <returns>The axis.</returns>
  /// <param name="id">Identifier.</param>
  private float GetAxis(int id)
  {
    // Reads raw Rewired values, or the input service values when the other grid option is
    // selected.
    if (selectionGrid == SelectionGrid.Rewired)
      return player.GetAxis(id);
    return inputService.GetAxis(id);
  }

  /// <summary>
  /// Gets the button value to debug.
  /// </summary>
  /// <returns>"><c>true</c> if this instance is pressed; otherwise, <c>false</c>.</returns>
  /// <param name="id">Identifier.</param>
  private bool GetButton(int id)
  {
    if (selectionGrid == SelectionGrid.Rewired)
      return player.GetButton(id);
    return inputService.GetButton(id);
  }
  #endregion

}
