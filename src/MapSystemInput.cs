/*
 * Switches the simulator between the instructor and driving input layouts on a single action code,
 * and confirms each switch with a short popup. Readiness waits for the global orchestrator: Init
 * either marks completion at once or subscribes to the orchestrator's completion event. A toggle
 * is ignored while the menu layout is enabled.
 */
using Zenject;

using System;

using TellaDor.Services;
using UnityEngine;
using TellaDor.HUD;

public class MapSystemInput : BasicPIInputProxy {

  [Inject]
  private IInputMapService inputMapService;

  [Inject]
  private IGUIService guiService;

  [Inject]
  private GlobalOrchestratorFromList globalOrchestrator;
 
  private const string instructorModeLayout = "Instructor";
  private const string menuModeLayout = "Menu";
  private const string drivingModeLayout = "Driving";

  private const string instructorModeLocution = "Locution_1488";
  private const string drivingModeLocution = "Locution_1489";

  private const int actionControlMode = (int) ActionControl.CHANGE_DRIVING_MODE;

  /// <summary>
  /// Starts in instructor mode, so the first accepted toggle enables the driving layout.
  /// </summary>
  private bool _isInstructorMode = true;

  private bool _initilizeCompleted;

  private Action trafficAccident;

  protected override void Init() {
    if (globalOrchestrator.AreServiceInitialized) {
      InitComplete();
      return;
    }

    globalOrchestrator.OnInitializationComplete += InitComplete;
  }

  /// <summary>
  /// Runs either directly from Init or from the orchestrator's event; both paths set the same flag.
  /// </summary>
  private void InitComplete() {
    _initilizeCompleted = true;
  }

    protected override bool IsReady() => _initilizeCompleted;

    protected override void Tick() {
      CheckInputAndDo(actionControlMode, ChangeSimulationMode);
    }

  private void ChangeSimulationMode() {

    if (inputMapService.IsLayoutEnabled(menuModeLayout)) {
      return;
    }

    // The flag flips before the layout call, so the enabled layout and the popup message both
    // reflect the new mode.
    _isInstructorMode = !_isInstructorMode;
    inputMapService.SetLayoutEnabled(_isInstructorMode ? instructorModeLayout : drivingModeLayout);
    NotifyChange(_isInstructorMode ? instructorModeLocution : drivingModeLocution);
  }

  private void NotifyChange(string message) {
    // PopUpData is a ScriptableObject, so it is built with CreateInstance, as Unity requires,
    // instead of new.
    var data = ScriptableObject.CreateInstance<PopUpData>();
    data.message = message;
    data.autoClose = true;
    data.closeAt = 1f;
    data.hideScreenOnShow = false;
    guiService.ShowPopup(data, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
  }
}
