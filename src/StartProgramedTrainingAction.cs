/*
 * Two PlayMaker actions that notify the injected global orchestrator when their state is entered,
 * one about returning from simulation and the other about going to simulation; both finish at
 * once.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

[ActionCategory("SMK Orchestrator")]
public class OrchestratorOnMenuAction : FsmStateAction
{
    [Inject]
    private GlobalOrchestratorFromList globalOrchestrator;

    public override void OnEnter()
    {
        base.OnEnter();

        globalOrchestrator.OnBackFromSimulation();
        Finish();
    }
}

[ActionCategory("SMK Orchestrator")]
public class OrchestratorOnSimulationAction : FsmStateAction
{
    [Inject]
    private GlobalOrchestratorFromList globalOrchestrator;

    public override void OnEnter()
    {
        base.OnEnter();

        globalOrchestrator.OnGoToSimulation();
        Finish();
    }
}
