using UnityEngine;
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Checks whether the student has the PPU mode available.
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	public class IsPPUUserAction : HutongGames.PlayMaker.FsmStateAction
	{
		#region Private Properties
		[Inject]
		private IContextService ContextService;

		private string Tokens;
		#endregion

		#region Public Properties
		[Tooltip("Event to send if student has available the PPU mode")]
		public FsmEvent PPUModeEvent;

		[Tooltip("Event to send if student hasn't available the PPU mode")]
		public FsmEvent NoPPUModeEvent;
		#endregion


		/// <summary>
		/// Resets all needed values
		/// </summary>
		public override void Reset()
		{
			PPUModeEvent = null;
			NoPPUModeEvent = null;

			Tokens = null;
		}

		/// <summary>
		/// Unity / PlayMaker OnEnter function
		/// </summary>
		public override void OnEnter()
		{
			// Tokens is read from the context service each time the state is entered.
			Tokens = ContextService.GetVariableValue<string>("Tokens");
			// PPU mode needs a non-empty Tokens value that parses to zero or more, so zero tokens
			// still counts. A non-numeric value throws from int.Parse.
			if(Tokens != null && Tokens != "" && int.Parse(Tokens) >= 0)
			{
				Fsm.Event(PPUModeEvent);
			}
			else
			{
				Fsm.Event(NoPPUModeEvent);
			}
			// The action finishes in the same frame as the event.
			Finish();
		}
	}
}
