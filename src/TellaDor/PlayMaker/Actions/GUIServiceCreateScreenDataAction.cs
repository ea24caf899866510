/*
 * Creates an InfoScreenData carrying only the IsStudent flag, stores it in PopupDataContainer for
 * later actions to read, and finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TellaDor.HUD.DataObject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceCreateScreenDataAction : GUIFsmStateAction
	{
		[UIHint(UIHint.FsmObject)]
		public FsmObject PopupDataContainer;

		public bool IsStudent;

		public override void OnEnter()
		{
			InfoScreenData result = ScriptableObject.CreateInstance<InfoScreenData>();
			result.IsStudent = IsStudent;
			PopupDataContainer.Value = result;
			Finish();
		}
	}
}
