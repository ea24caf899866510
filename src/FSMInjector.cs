using UnityEngine;
using Zenject;
using HutongGames.PlayMaker;

/// <summary>
/// Tag for playmaker actions that should be initialised from the injection system when autoInitialised is true
/// </summary>
[RequireComponent(typeof(PlayMakerFSM))]
public class FsmInjector : MonoBehaviour
{
    DiContainer _container = null;

    public bool _automaticInitialized = false;
    public string _initialFsmEventName;

    [Inject]
    public void Resolve(DiContainer container)
    {
        _container = container;
    }

    /// <summary>
    /// Resolve must have run first; otherwise _container is null and injection throws.
    /// </summary>
    public void InjectFsmActions()
    {
        PlayMakerFSM[] playMakerFSMs = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM playMakerFSM in playMakerFSMs)
        {
            foreach (FsmState state in playMakerFSM.Fsm.States)
            {
                foreach (FsmStateAction action in state.Actions)
                {
                    // Every action of every state of every FSM on this object gets injected.
                    _container.Inject(action);
                }
            }
        }
    }
}
