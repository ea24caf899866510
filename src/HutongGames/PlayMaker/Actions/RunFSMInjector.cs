/*
 * Runs a saved FSM template the way RunFSM does, but first hands every action of every template
 * state to the Zenject container so their injected members get filled.
 */
using System;
using HutongGames.PlayMaker;
using Zenject;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Action for run a fsm with Injection.
	/// </summary>
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Creates an FSM from a saved FSM Template and Inject.")]
	public class RunFSMInjector : RunFSM
	{
		private DiContainer container;

		/// <summary>
		/// Zenject calls this method to supply the container that OnEnter later uses.
		/// </summary>
		[Inject]
		void Inject(DiContainer container)
		{
			this.container = container;
		}

		public override void OnEnter()
		{

			if (this.runFsm != null)
			{
				foreach(FsmState fs in this.runFsm.States)
				{
					foreach(FsmStateAction fa in fs.Actions)
					{
						container.Inject (fa);
					}
				}
			}

			// Injection happens before base.OnEnter so the actions already have their members
			// filled when the base class handles the template.
			base.OnEnter();

		}
	}
}
