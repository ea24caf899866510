/*
 * On entering a state, sets the user environment variable InstallButtonImplemented to True. When
 * the configuration reports another simulator instance, it then checks running processes and
 * reports through FSM events. A second process with the application's product name takes
 * precedence: its popup data goes to the variable named by SimulatorExecData and eventError is
 * sent. Otherwise each configured external executable name is looked up, and if any is running, a
 * warning listing them goes to the variable named by ExternalExecData and eventWarn is sent. Every
 * path finishes the action.
 */
using System;
using System.Collections;
using HutongGames.PlayMaker;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using Zenject;
using UnityEngine;
using System.Diagnostics;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("JALTALOR GUIService")]
    public class InstanceControllerAction : GUIFsmStateAction
    {
		[Inject] private ILocalizationService _localization;
		[Inject] private TellaDor.Configuration.IConfiguration _configuration;

        public FsmObject SimulatorExecData;
        public FsmObject ExternalExecData;

        [UIHint(UIHint.Variable)] public FsmEvent eventError;
		[UIHint(UIHint.Variable)] public FsmEvent eventWarn;

        public override void OnEnter()
		{
			base.OnEnter();

			ConfigureUserInstallation();

			if (_configuration.IsOtherSimulatorInstanceRunning)
			{
                ShowPopups();
            }
			else
			{
				Finish();
			}
		}

		void ConfigureUserInstallation()
		{
			// Runs on each entry, before the instance check.
			Environment.SetEnvironmentVariable(
				"InstallButtonImplemented", 
				Boolean.TrueString,  
				EnvironmentVariableTarget.User);
        }

		void ShowPopups()
		{
			// The count must exceed 1 because the current process also matches its own product
			// name.
			if (Process.GetProcessesByName(Application.productName).Length > 1) 
			{
				UnityEngine.Debug.LogError(logTag + " " + Application.productName + " is already running in the computer");

				PopUpData popUpData = ScriptableObject.CreateInstance<PopUpData>();
				popUpData.title = _localization.Get("hud_not_available_title") + ": 8.24";
				popUpData.message = _localization.Get("Texercise_aux_17_4");
				
				// Nothing is shown here; the popup data is stored in the FSM variable whose name
				// matches the SimulatorExecData field.
				Fsm.Variables.GetFsmObject(SimulatorExecData.Name).Value = popUpData;
				Fsm.Event(eventError);
			}
			else
			{
				// Only configured executable names that have a running process are added, so the
				// warning fires when any of them is running.
				System.Collections.ArrayList runningProcess = new System.Collections.ArrayList();

				// Each name is looked up separately, so the process list is queried once per
				// configured executable.
				foreach (string process in ConfigurationExternalExecutables.EXECUTABLE_NAMES)
				{
					if (Process.GetProcessesByName(process).Length > 0)
					{
						runningProcess.Add(process);
					}
				}

				if (runningProcess.Count > 0)
				{

					// ToArray with the String type gives a string[], which string.Join joins with
					// commas and no spaces.
					UnityEngine.Debug.LogError(logTag + " There incompatible processes running on the computer: " + string.Join(",", (string[])runningProcess.ToArray(System.Type.GetType("System.String"))));

					PopUpData popUpData = ScriptableObject.CreateInstance<PopUpData>();
					popUpData.title = _localization.Get("hud_not_available_title") + ": 8.24";
					popUpData.message = _localization.Get("sms_project_multiple_instances") + " " + string.Join(",", (string[])runningProcess.ToArray(System.Type.GetType("System.String")));

					Fsm.Variables.GetFsmObject(ExternalExecData.Name).Value = popUpData;
					Fsm.Event(eventWarn);
				}
			}

			// Runs after either event, including when neither applies.
			Finish();
		}
        
    }
}
