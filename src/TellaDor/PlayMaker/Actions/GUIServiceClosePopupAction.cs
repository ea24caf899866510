/*
 * Closes popups through the GUI service on entry and then finishes. ALL closes every popup; LAST
 * and any other mode value close only the most recent one.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceClosePopupAction : GUIFsmStateAction
	{
		public POPUP_CLOSE_MODE CloseMode;
		public override void OnEnter()
		{
			base.OnEnter();

			switch (CloseMode)
			{
				case POPUP_CLOSE_MODE.LAST:
					guiService.CloseLastPopup();
					break;
				case POPUP_CLOSE_MODE.ALL:
					guiService.CloseAllPopups();
					break;
				default:
					guiService.CloseLastPopup();
					break;
			}
			Finish();
		}
	}
}
