/*
 * Base for SimFleet actions: injection supplies the SimFleet and context services, and entering
 * the state hands control to the subclass's ExecuteSimFleetOperation. A subclass that overrides
 * OnEnter must call base.OnEnter to keep that call.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    public abstract class SimFleetFsmStateAction : FsmStateAction
    {
        private readonly string logTag = typeof(SimFleetFsmStateAction).ToString();

        protected ISimFleetService SimFleetService;
        protected IContextService ContextService;

        protected WSResult result;

        [Inject]
        protected void Construct(ISimFleetService simFleetService, IContextService contextService)
        {
            SimFleetService = simFleetService;
            ContextService = contextService;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            ExecuteSimFleetOperation();
        }

        public abstract void ExecuteSimFleetOperation();
    }
}
