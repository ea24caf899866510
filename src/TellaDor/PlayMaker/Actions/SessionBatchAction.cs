/*
 * Runs SMKsessionBatch.RunSessionBatch when the state is entered, then finishes at once without
 * firing any event.
 */
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK SimFleet")]
    public class SessionBatchAction : FsmStateAction
    {		
		public override void OnEnter()
		{
			base.OnEnter();
            SMKsessionBatch.RunSessionBatch();
            Finish();
		}
    }
}
