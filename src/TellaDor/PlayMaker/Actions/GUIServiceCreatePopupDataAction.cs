/*
 * Creates a PopUpData from the plain Title and Message strings, places it in PopupDataContainer
 * and finishes at once, without calling the GUI service.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceCreatePopupDataAction : GUIFsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public string Title;

		[UIHint(UIHint.Variable)]
		public string Message;

		public FsmObject PopupDataContainer;

		public override void OnEnter()
		{
			PopUpData result = ScriptableObject.CreateInstance<PopUpData>();
			result.title = Title;
			result.message = Message;
			PopupDataContainer.Value = result;
			Finish();
		}
	}
}
