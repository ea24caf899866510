/*
 * Asks the GUI service to switch to the screen named ScreenNameID, passing ScreenData's object
 * only when one is set. Any exception is logged and sends eventSendToError. The finally block then
 * calls Finish in every case.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceChangeScreenAction : GUIFsmStateAction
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
					Debug.Log(logTag + " Changing to " + ScreenNameID);
					guiService.ChangeScreen(ScreenNameID, screenData);
				}
				else
				{
					Debug.Log(logTag + " Changing to " + ScreenNameID);
					guiService.ChangeScreen(ScreenNameID);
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
