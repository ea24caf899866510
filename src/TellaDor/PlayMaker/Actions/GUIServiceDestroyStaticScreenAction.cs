/*
 * Asks the GUI service to destroy the static screen named ScreenNameID, logging the request first.
 * Any exception is logged with its message and stack trace and raises eventSendToError. The
 * finally block calls Finish whether or not the call failed.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceDestroyStaticScreenAction : GUIFsmStateAction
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
					Debug.Log(logTag + " Destroy " + ScreenNameID);
					guiService.DestroyStaticScreen(ScreenNameID);
				}
				else
				{
					Debug.Log(logTag + " Destroy " + ScreenNameID);
					guiService.DestroyStaticScreen(ScreenNameID);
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
