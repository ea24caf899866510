/*
 * Hands the GUI service a message built from a single localisation key, then finishes the action
 * right after the call.
 */
using HutongGames.PlayMaker;
using TellaDor.HUD;
using Zenject;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("JALTALOR GUIService")]
	public class GUIServiceShowMessageAction : GUIFsmStateAction
	{
		public string messageLocKey;

		public override void OnEnter()
		{
			base.OnEnter();
			
			IHUDMessage msg = new InterludeMessageData(messageLocKey);
			guiService.ShowMessage(msg);
			
			Finish();
		}
	}
}
