/*
 * Builds a CPFScreenData and stores it in PopupDataContainer. It copies the event name's value and
 * the student flag. For CPFStringContainer it stores the FSM variable's name, not its current
 * text.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD.DataObject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceCreateCPFScreenDataAction : GUIFsmStateAction
	{
		[UIHint(UIHint.FsmString)]
		public FsmString EventCPFReadName;

		[UIHint(UIHint.FsmString)]
		public FsmString CPFStringContainer;

		[UIHint(UIHint.FsmObject)]
		public FsmObject PopupDataContainer;

		public bool IsStudent;

		public override void OnEnter()
		{
			CPFScreenData result = ScriptableObject.CreateInstance<CPFScreenData>();
			result.CpfReadFsmEventName = EventCPFReadName.Value;
			result.CpfStringContainer = (CPFStringContainer as INamedVariable).Name;
			result.IsStudent = IsStudent;
			PopupDataContainer.Value = result;
			Finish();
		}
	}
}
