/*
 * Shows a popup through the GUI service and waits for it to report which button was chosen.
 * OnEnter fills a PopUpData from the inspector fields and passes CloseFunction as the callback, so
 * the action does not finish on entry. CloseFunction maps the reply to an FSM event, closes the
 * last popup if closeWhenActionFinish is set, and then finishes.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;
using System;
using TellaDor.HUD;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceShowBasicPopupAction : GUIFsmStateAction
	{
		public string popupPrefabNameID = "DefaultBlockPopupPrefab";
		public string titleLocKey;
		public FsmString descriptionLocKey;
		public bool showAcceptButton;
		public bool showCancelButton;

		[HutongGames.PlayMaker.Tooltip("Close at the time of the variable.")]
		public FsmFloat closeAtVar;

		[UIHint(UIHint.Variable)]
		public FsmEvent acceptEvent;
		[UIHint(UIHint.Variable)]
		public FsmEvent cancelEvent;

		public POPUP_CLOSE_MODE closePreviousPopups;
		public bool closeWhenActionFinish;
	

		public override void OnEnter()
		{
			base.OnEnter();

			PopUpData Data = ScriptableObject.CreateInstance<PopUpData>();
			Data.title = titleLocKey;
			Data.message = descriptionLocKey.Value;
			Data.closeAt = closeAtVar.Value;

			// buttons works as a bit mask: accept adds 1 and cancel adds 2. Accept alone gives 1,
			// cancel alone 2, both 3 and neither 0.
			int accptButton = (showAcceptButton) ? 1 : 0;
			int cancelButton = (showCancelButton) ? 1 : 0;
			Data.buttons = accptButton + ((cancelButton == 1) ? 2 : 0);
			guiService.ShowPopup(Data, popupPrefabNameID, CloseFunction,closePreviousPopups);
		}

		/// <summary>
		/// A reply other than ACCEPT or CANCEL sends no event but still finishes the action.
		/// </summary>
		private bool CloseFunction(String val)
		{
			switch (val)
			{
				case "ACCEPT":
					Fsm.Event(acceptEvent);
					break;
				case "CANCEL":
					Fsm.Event(cancelEvent);
					break;
				default:
					break;
			}
			if (closeWhenActionFinish)
			{
				guiService.CloseLastPopup();
			}
			Finish();
			return false;
		}
	}

	[Serializable]
	public class PopupTempData
	{
		public string title;
		public int buttons;
		public string message;
		public string atlas;
		public string icon;
	}
}
