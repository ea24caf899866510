/*
 * Reads a configuration value into a String variable as a whole number of seconds. It then waits
 * that long before finishing and sending finishEvent. A value of -1, or a missing video file under
 * the streaming assets path, makes it finish on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Use this action for get a Configuration Time Value.
	/// </summary>
	[ActionCategory(ActionCategory.Device)]
	public class GetConfigurationTimeValue : TellaDor.PlayMaker.Actions.BaseConfigurationAction
	{
		public string configurationKey;

		public FsmString storeConfigurationValueIn;

		public FsmEvent finishEvent;

		public bool realTime;


		private float startTime;
		private float timer;

		public override void OnEnter()
		{
			storeConfigurationValueIn.Value = Configuration.GetValue (configurationKey);
			// int.Parse throws if the stored text is not a whole number.
			if(int.Parse(storeConfigurationValueIn.Value) == -1 || !System.IO.File.Exists(Application.streamingAssetsPath + "/VideoScreen/VideoScreen.mp4"))
			{
				this.Finish ();
				return;	
			}
			// In realTime mode the timer is measured from this stamp and ignores time scale.
			// Otherwise OnUpdate adds up the scaled frame deltas.
			startTime = FsmTime.RealtimeSinceStartup;
			timer = 0;
		}

		public override void Reset()
		{
			storeConfigurationValueIn.Value = 1.0f.ToString ();
			finishEvent = null;
			realTime = false;
		}

		public override void OnUpdate()
		{
			if (realTime) 
			{
				timer = FsmTime.RealtimeSinceStartup - startTime;
			} 
			else 
			{
				timer += Time.deltaTime;
			}
			// For example, a stored value of 5 finishes on the first frame where timer reaches 5
			// seconds.
			if (timer >= int.Parse (storeConfigurationValueIn.Value)) {
				Finish ();
				if (finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}
			}
		}
	}
}
