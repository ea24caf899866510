/*
 * Abstract base that gives orchestrator actions three injected dependencies as protected fields:
 * the orchestrator, the context service and the configuration.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Configuration;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class OrchestratorFsmStateAction : FsmStateAction
    {
        [Inject]
        protected IOrchestrator orchestrator;
        
        [Inject]
        protected IContextService context;
        
        [Inject]
        protected IConfiguration configuration;
    }
}
