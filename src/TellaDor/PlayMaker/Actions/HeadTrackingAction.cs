/*
 * On entry, writes into EnableHT whether the head-tracking service reports itself ready; the
 * action never calls Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK HeadTracking")]
	public class HeadTrackingAction : HeadTrackingFsmStateAction
	{
		public FsmBool EnableHT;

		public override void ExecuteHeadTrackingOperation()
		{
			if (HeadTrackingService.IsServiceReady)
			{
				EnableHT.Value = true;
			}
			else EnableHT.Value = false;
		}

	}
}
