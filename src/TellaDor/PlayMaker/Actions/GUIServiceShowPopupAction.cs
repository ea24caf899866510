/*
 * Shows a popup built from an FSM object variable and maps the popup's close callback to the
 * accept event, the cancel event or finishing the action. The popup data is taken from the
 * variable named in popupData; when that variable is empty, a new instance is created. The
 * overload that takes a prefab name is used only when popupPrefabNameID is non-empty.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using Zenject;
using UnityEngine;
using TellaDor.Services;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR GUIService")]
	public class GUIServiceShowPopupAction : GUIFsmStateAction
	{

        public string popupPrefabNameID;
        public POPUP_CLOSE_MODE closeMode;
		[UIHint(UIHint.Variable)]
		public FsmEvent acceptEvent;
		[UIHint(UIHint.Variable)]
		public FsmEvent cancelEvent;
		
		public bool showAcceptButton;
		public bool showCancelButton;

		public bool closeOnClick;

		[Tooltip("Variable with the result to view in the popup")]
		public FsmVar popupData;

		public override void OnEnter()
		{
			base.OnEnter();

			Object val = Fsm.Variables.GetFsmObject(this.popupData.variableName).Value;
			PopUpData popupData = val != null ? (PopUpData)val : ScriptableObject.CreateInstance<PopUpData>();
			if (popupData != null)
			{
				int buttons = showAcceptButton ? 1 : 0;
				int buttons2 = showCancelButton ? 1 : 0;
				// Buttons form a bit mask: accept adds 1 and cancel adds 2, so both give 3 and
				// cancel alone gives 2.
				popupData.buttons = buttons + ((buttons2 == 1) ? 2 : 0);

				if (string.IsNullOrEmpty(popupPrefabNameID))
				{
			        guiService.ShowPopup(popupData, CloseFunction, closeMode);
				}
				else
				{
					guiService.ShowPopup(popupData, popupPrefabNameID, CloseFunction, closeMode);
				}
			}
		}
		
		/// <summary>
		/// ACCEPT and CANCEL send their events without finishing the action; any other value
		/// finishes it.
		/// </summary>
		private bool CloseFunction(string val)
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
					Finish();
					break; 
			}

			// Without closeOnClick, the popup stays open after the callback.
			if (closeOnClick)
				guiService.CloseLastPopup();

			return false;
		}
	}
}
