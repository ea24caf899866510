using TellaDor.Services;
using UnityEngine;
using Zenject;

public class IgnitionKeyMapper : IMapper
{
  IInputService _inputService;

  [Inject]
  FalseEventsControllerForRewired controller;


  /// <summary>
  /// Initialize component
  /// </summary>
  /// <param name="inputService">input service interface</param>
  public void Initilize(IInputService inputService)
  {
    _inputService = inputService;
  }

  /// <summary>
  /// Method where the mapping should override to check every buttons and convert wheel
  /// </summary>
  public void MapCheck()
  {
    // Does nothing until both the injected controller and the service passed to Initilize are
    // present.
    if (ObjectUtil.IsNull(controller) || ObjectUtil.IsNull(_inputService))
    {
      return;
    }

    // A release of button 330 checked first wins: a short press sends action 30 only.
    if (_inputService.GetButtonTimedPressUp(330, 0, 0.7f))
    {
      SetTrueValueByActionId(30);
    }
    else if (_inputService.GetButtonTimedPress(330, 0.7f))
    {
      SetTrueValueByActionId(30);
      SetTrueValueByActionId(31);
    }
  }

  /// <summary>
  /// Sets the value of the button with value <c>true</c>
  /// </summary>
  /// <param name="actionId">Action id of the button.</param>
  private void SetTrueValueByActionId(int actionId)
  {
    // Actions are sent only when a custom controller exists; otherwise the call is dropped.
    if (controller.ExistCustomController())
    {
      controller.ThrowsAction(actionId);
    }
  }

}
