/*
 * Lets interface code drive a Rewired custom controller by element identifier. SetAxis and
 * SetButton store values, and GetInputsFromHardware writes every stored value to the controller by
 * element name. EnableGetInputs adds or removes that method on ReInput.InputSourceUpdateEvent.
 * Stored values persist and are rewritten on each run until they are changed or cleared. The
 * static Instance points at the last initialized object.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class OnGUIControllerForRewired : CustomControllerForRewired
{
    private static OnGUIControllerForRewired instance;

    public static OnGUIControllerForRewired Instance
    {
        get { return instance; }
    }

    private readonly Dictionary<ControllerElementIdentifier, float> currentAxisStatus = new Dictionary<ControllerElementIdentifier, float>();
    private readonly Dictionary<ControllerElementIdentifier, bool> currentButtonsStatus = new Dictionary<ControllerElementIdentifier, bool>();
    public override void Initialize()
    {
        // Each Initialize replaces the static instance, so the last one initialized is the one
        // returned by Instance.
        instance = this;
    }

    public void SetAction(InputAction action, float value)
    {
    }

    public void SetAction(InputAction action, bool value)
    {
    }

    public void SetAxis(ControllerElementIdentifier axis, float value)
    {
        // Writing the same identifier again replaces the earlier value rather than adding a second
        // entry.
        currentAxisStatus[axis] = value;
    }

    public void SetButton(ControllerElementIdentifier button, bool value)
    {
        currentButtonsStatus[button] = value;
    }

    public override void GetInputsFromHardware()
    {
        foreach (var kvp  in currentAxisStatus)
        {
            rewiredController.SetAxisValue(kvp.Key.name, kvp.Value);
        }

        foreach (var kvp in currentButtonsStatus)
        {
            rewiredController.SetButtonValue(kvp.Key.name, kvp.Value);
        }
    }

    public void EnableGetInputs(bool enabled)
    {
        if (enabled)
            ReInput.InputSourceUpdateEvent += GetInputsFromHardware;
        else
            ReInput.InputSourceUpdateEvent -= GetInputsFromHardware;
    }

    /// <summary>
    /// The stored values are cleared before the swap, so values meant for the old controller are
    /// not replayed onto the new one.
    /// </summary>
    public void UpdateController(CustomController controller)
    {
        currentAxisStatus.Clear();
        currentButtonsStatus.Clear();
        rewiredController = controller;
    }

    public CustomController GetCurrentController()
    {
        return rewiredController;
    }

    public override void Dispose()
  {
    currentAxisStatus.Clear();
    currentButtonsStatus.Clear();
  }

  public override string GetControllerName()
    {
        return "OnGUI";
    }
}
