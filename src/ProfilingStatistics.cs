/*
 * Toggles the FPS counter overlay with an input action. The counter is switched off whenever this
 * component is enabled. The button subscription waits until the input service reports that it is
 * ready.
 */
using UnityEngine;
using CodeStage.AdvancedFPSCounter;
using Zenject;
using TellaDor.Services;
using Rewired;

[RequireComponent(typeof(AFPSCounter))]
public class ProfilingStatistics : MonoBehaviour
{
    [SerializeField, ActionIdProperty(typeof(RewiredActions))]
    int showWindowAction = 219;

    IInputService input;
    AFPSCounter fpsCounter; 

    [Inject]
    private void Inject(IInputService i)
    {
        input = i;
        input.OnServiceReady += OnInputReady;
    }
    void OnInputReady(IService service)
    {
        // Unsubscribing here means the button is bound only once, even if the service signals
        // ready again.
        input.OnServiceReady -= OnInputReady;
        input.SubscribeButtonPressed(ChangeMode, showWindowAction);
    }

    private void OnEnable()
    {
        fpsCounter = GetComponent<AFPSCounter>();
        fpsCounter.OperationMode = OperationMode.Disabled;
    }

    void ChangeMode(InputEventData obj)
    {
        // Only the Disabled and Normal modes alternate. Any other mode is left unchanged by the
        // button.
        switch (fpsCounter.OperationMode)
        {
            case OperationMode.Disabled:
                fpsCounter.OperationMode = OperationMode.Normal;
                break;
            case OperationMode.Normal:
                fpsCounter.OperationMode = OperationMode.Disabled;
                break;
        }
    }

    private void OnDisable()
    {
        // input stays null if injection never happened, so there is nothing to unsubscribe.
        if(input != null)
        {
            input.UnsubscribeButtonPressed(ChangeMode, showWindowAction);
        }
    }
}
