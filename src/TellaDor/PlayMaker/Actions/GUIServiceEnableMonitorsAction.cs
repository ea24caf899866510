/*
 * Turns the GUI service's monitors on or off according to enable, but only when the VR service
 * reports VR mode; in either case the action then finishes.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using TellaDor.Services.VR;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK GUIService")]
	public class GUIServiceEnableMonitorsAction : GUIFsmStateAction
	{
		public Boolean enable;

		[Inject]
		private IGlobalVRService vrService;
		public override void OnEnter()
		{
			base.OnEnter();
			if (vrService.IsVR())
			{
				guiService.EnableMonitors(enable);
			}
			Finish();
		}
	}
}
