/*
 * Asks the GUI service to create the static screen named ScreenNameID. It passes ScreenData's
 * object when set and null otherwise, and null as the third argument either way. Exceptions are
 * logged with their stack trace and raise eventSendToError; Finish runs in the finally block.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceCreateStaticScreenAction : GUIFsmStateAction
	{
		public string ScreenNameID;
		public FsmObject ScreenData;

		public FsmEvent eventSendToError;
		public override void OnEnter()
		{
			base.OnEnter();

			try
			{
				if (ScreenData.Value != null)
				{
					object screenData = ScreenData.Value;
					Debug.Log(logTag + " Create " + ScreenNameID);
					guiService.CreateStaticScreen(ScreenNameID,screenData,null);
				}
				else
				{
					Debug.Log(logTag + " Create " + ScreenNameID);
					guiService.CreateStaticScreen(ScreenNameID, null,null);
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(logTag + " " + ex.Message + " " + ex.StackTrace);
				Fsm.Event(eventSendToError);
			}
			finally
			{
				Finish();
			}
		}
	}
}
