/*
 * Shows a popup whose title is titleLocKey on the prefab named by popupPrefabNameID, with close
 * mode ALL and no close callback. The action finishes straight after the show call.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using TellaDor.Services;
using Zenject;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR GUIService")]
	public class GUIServiceShowProgressPopupAction : GUIFsmStateAction
	{
        public string popupPrefabNameID = "InterludePopupPrefab";
        public string titleLocKey = "ws_generic_waitingforresponse";
		
		public override void OnEnter()
		{
			base.OnEnter();

			PopUpData popupData = ScriptableObject.CreateInstance<PopUpData>();
			popupData.title = titleLocKey;

			guiService.ShowPopup(popupData, popupPrefabNameID, POPUP_CLOSE_MODE.ALL);

			Finish();
		}
	}
}
