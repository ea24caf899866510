/*
 * Implements ILogicCamera minimally: it receives the input service through injection, but its
 * behaviour, pivot, render-mode and impairment methods return without acting, so they leave state
 * such as CurrentBehaviour and Setting unset.
 */
using System;
using TellaDor.Services.AWSCamera;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering.PostProcessing;

namespace TellaDor.Services
{
public class SimpleLogicCamera : MonoBehaviour, ILogicCamera
{
    private IInputService _inputService;
    /// <summary>
    /// Zenject calls this method during injection, for example when the factory instantiates the
    /// prefab through its container.
    /// </summary>
    [Zenject.Inject]
    private void Construct(IInputService inputService)
    {
        _inputService = inputService;
    }
    public GameObject CameraGameObject { get; private set; }
    public LogicCameraSetting Setting { get; private set; }
    public Camera[] EnvironmentCameras { get; private set; }
    public Camera[] EffectsCameras { get; private set; }
    public Camera[] GlobalCameras { get; private set; }
    public Camera[] VehicleCameras { get; private set; }

    public ICameraBehaviourData CurrentBehaviour { get; private set; }

    // Camera will allow the capture of commands as keys or on screen buttons
    public bool EnableFreeCameraInputEvents { get; set; }
    // Changes to the camera data must be implemented in the respective callback methods
    // Disabling this value ensures that behaviour isn't modified.
    public bool EnableBehaviourUpdates { get; set; }

    public global::Perception.ICameraPerceptionController PerceptionController { get; }

    #region Behavior methods
    public void ChangeBehaviour(ICameraBehaviourData behaviour) { }

    #endregion

    #region Mutators

    public void ChangePivot(Pivot pivot, PIVOT_TYPE type) { }
    /// <summary>
    /// The completion action is not invoked, so code that waits for that callback does not
    /// continue.
    /// </summary>
    public void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction) { }
    public void EnableInstancedCameras(bool enable) { }

    /// <summary>
    /// Level changes are accepted and dropped; nothing here reads or stores them.
    /// </summary>
    public void ApplyBreathalyerLevel(BreathalyzerLevel level) { }

    public void ApplyTirednessLevel(TirednessLevel level) { }

    public void ApplyNextBreathalyerLevel(bool nextLevel) { }
    public void ApplyNextTirednessLevel(bool nextLevel) { }
    #endregion
}
}
