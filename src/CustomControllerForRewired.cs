/*
 * Base for controllers that push values into a Rewired custom controller. Initialize finds the
 * controller tagged with GetControllerName among the controllers of the player named by the
 * injected InputPlayerName. It then hooks ReInput.InputSourceUpdateEvent so that
 * GetInputsFromHardware runs on each Rewired input-source update. Dispose removes that handler,
 * and Initialize must run first so that rewiredController is set before updates arrive.
 */
using Rewired;
using System;
using UnityEngine;
using Zenject;

public abstract class CustomControllerForRewired : IInitializable, IDisposable {

    [Inject(Id="InputPlayerName")]
    private string inputPlayerName;

    protected CustomController rewiredController;

    public virtual void Initialize() {
        rewiredController = GetController();
        if (rewiredController == null) {
            Debug.LogWarning("Controller for rewired Error --> " + GetControllerName() + " not found in player " + GetPlayerName());
        }
        ReInput.InputSourceUpdateEvent += OnInputSourceUpdate;
    }

    public virtual void Dispose() {
        ReInput.InputSourceUpdateEvent -= OnInputSourceUpdate;
    }

    private CustomController GetController() {
        return ReInput.players.GetPlayer(GetPlayerName()).controllers.GetControllerWithTag<CustomController>(GetControllerName());
    }

    private void OnInputSourceUpdate() {
        GetInputsFromHardware();
    }

    public abstract string GetControllerName();

    public abstract void GetInputsFromHardware();

    public string GetPlayerName() {
        return inputPlayerName;
    }
}
