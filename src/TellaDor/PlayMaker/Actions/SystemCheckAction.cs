/*
 * Runs a SystemCheckWS check synchronously when its state is entered, then either finishes the
 * action or sends the FSM to an error event. Configuration arrives through PostInject and the
 * error resolver through field injection. Both are handed to SystemCheckWS, and the return code of
 * its WSResult chooses the path.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using Zenject;
using TellaDor.HUD;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK SystemCheck")]
	public class SystemCheckAction : FsmStateAction
	{
		private IConfiguration configuration;
        [Inject]
		private ErrorResolver errorresolver;
		
        readonly string logTag = typeof(SystemCheckAction).ToString();

		[UIHint(UIHint.Variable)]
		public FsmEvent eventError;

		[Tooltip("Variable with the result to view in the popup")]
		public FsmObject storeInteropResultsIn;


		[Zenject.Inject]
        public void PostInject(IConfiguration configuration)
        {
			this.configuration = configuration;

        }

		public override void OnEnter()
		{
			base.OnEnter();
			ExecuteSystemCheckOperation();
		}


		void ExecuteSystemCheckOperation()
		{

			float starttime = Time.time;
			Debug.Log(logTag + " >>>>>>>>>Starts systemCheck<<<<<<<<<");
			SystemCheckWS statistics = new SystemCheckWS(configuration, errorresolver);
			WSResult result = statistics.SynchronousExecution();
			// A return code of 1 is logged as an error but still finishes like a success. A code
			// of 2 or more builds a PopUpData and stores it in the FSM object variable named by
			// storeInteropResultsIn. It then fires eventError if one is set and returns without
			// finishing, so the FSM moves only through that event.
			if (result.GetReturnCode() > 0)
			{
				Debug.LogError(string.Format("{0} SystemCheck.result: {1} , SystemCheck.message {2} ERROR de systemCheck", logTag, result.GetReturnCode(), result.GetErrorMessage()));
				if (result.GetReturnCode() > 1)
				{
					Debug.LogError(logTag + " SystemCheck: Wrong installation");
                    PopUpData popData = ScriptableObject.CreateInstance<PopUpData>();
					popData.title = "ERROR: " + result.GetResultMessage() + "." + result.GetReturnCode().ToString();
					popData.message = result.GetResultMessage();
					
					Fsm.Variables.GetFsmObject(storeInteropResultsIn.Name).Value = popData;

					if (ObjectUtil.IsNotNull(eventError))
					{
						Fsm.Event(eventError);
					}

					return;
				}
			}
			else
			{
				Debug.Log(logTag + " Operation ValidateAction successfull");
			}

			Debug.Log(string.Format("{0} >>>>>>>>>Ends systemCheck (the process took {1} seconds", logTag, (Time.time - starttime)));
			Finish();
		}


	}
}
