/*
 * PlayMaker action that, on entering its state, logs, tells the output service to move the
 * platform back to its initial position and stop rumbling, then finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class PlatformToInitialPositionAction : FsmStateAction
{
    [Inject]
    private IOutputService outputService;

    public override void OnEnter()
    {
        base.OnEnter();
        Execute();
    }

    private void Execute()
    {
        Debug.Log("Executing PlatformToInitialPositionAction");
        outputService.PlatformToInitialPosition();
        outputService.StopRumbling();
        Finish();
    }
}
