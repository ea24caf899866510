/*
 * Builds an ExerciseResult when the state is entered. It gathers the event logger's infraction,
 * event and breakdown logs, the context's exercise statistics, training-manager goals and report
 * variables, driver-target points, and load cycles from the deformable-terrain service. Each
 * helper returns null when its source is absent or empty. The goal helper also adds two totals
 * into fields, which OnEnter resets first and reads afterwards. The result goes to the context
 * service under "ExerciseResults" and to ResultObject.
 */
using HutongGames.PlayMaker;
using MojoSharp.Context;
using TellaDor.EventLog;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
	[ActionCategory("SMK Exercise")]
	public class ConsolidateExerciseResultAction : FsmStateAction
	{
		[UIHint(UIHint.FsmObject)]
		public FsmObject ResultObject;
		
		[Inject] protected EventHistoryLogger EventLogger;
		[Inject] protected IContextService ContextService;
		[Inject] protected ILocalizationService LocalizationService;
		[Inject] protected IDriverTargetService DriverTargetService;
		[Inject(Optional = true)] protected ITrainingManagerSceneService TrainingManagerSceneService;
		[Inject(Optional = true)] protected ITrainingManagerGlobalService TrainingManagerGlobalService;
		[Inject(Optional = true)] protected IDeformableTerrainsOperationsService _deformableTerrainsOperationsService;


		/// <summary>
		/// Running totals filled by GetResultObjetives, so the helper can hand back both the goal
		/// list and the sums.
		/// </summary>
		int _requiredGoals = 0;
		int _repetitionsOfGoals = 0;

		public override void OnEnter()
		{
			base.OnEnter();

			ExerciseResult result = ScriptableObject.CreateInstance<ExerciseResult>();

			result.Infractions = EventLogger.infractionHistoryLog;
			result.Events = new List<EventHistory>();
			// The combined list holds all normal events followed by all breakdowns; it is not
			// re-sorted.
			result.Events.AddRange(EventLogger.eventHistoryLog);
			result.Events.AddRange(EventLogger.breakdownHistoryLog);
			result.Statistics = ContextService.CurrentExerciseStatistics;
			// Reset on every entry because GetResultObjetives only adds to these. For example,
			// goals with GoalValue 3 and 2 and CurrentValue 1 and 2 give RequiredGoals 5 and
			// RepetitionsOfGoals 3.
			_requiredGoals = 0;
			_repetitionsOfGoals = 0;
			result.Goals = GetResultObjetives();
			result.RepetitionsOfGoals = _repetitionsOfGoals;
			result.RequiredGoals = _requiredGoals;
			// Points are filled only when the driver target service reports ready; otherwise they
			// keep ExerciseResult's defaults.
			if (DriverTargetService.IsServiceReady)
			{
				result.StartingPoints = DriverTargetService.MaxPoints;
				result.EndPoints = DriverTargetService.CurrentPoints;
			}
			result.TMVariables = GetTMVariables();
			result.CargoCycles = GetCargoCycles();

			// Add the result to service and save in a FSMObject
			ContextService.SetVariableValue<ExerciseResult>("ExerciseResults", result);
			ResultObject.Value = result;

			Finish();
		}

		/// <summary>
		/// Returns null, not an empty list, when there is no global training manager, no scene
		/// training manager, or no objectives, and in that case both totals stay zero.
		/// </summary>
		private List<Goal> GetResultObjetives()
		{
			if (ObjectUtil.IsNull(TrainingManagerGlobalService) || ObjectUtil.IsNull(TrainingManagerSceneService) || TrainingManagerGlobalService.GetObjectives().Count == 0)
			{
				return null;
			}

			List<Goal> result = new List<Goal>();

			foreach (TrainingManager.TMGoal goal in TrainingManagerGlobalService.GetObjectives())
			{
				// Each global goal is resolved through the scene service, which the check above
				// requires to be present.
				Objective objetive = TrainingManagerSceneService.GetObjective(goal);
				Goal resultGoal = new Goal();
				resultGoal.Name = LocalizationService.Get(objetive.Name);
				resultGoal.Required = objetive.GoalValue.ToString();
				// Achieved is the text 1 or 0 for whether the objective is accomplished.
				resultGoal.Achieved = (objetive.Accomplished() ? 1 : 0).ToString();
				resultGoal.GoalRepetitions = objetive.CurrentValue.ToString();
				foreach (Repetitions rep in objetive.GoalTimes)
				{
					resultGoal.GoalTimes.Add(new RepetitionsTimes
					{
						Time = rep.Time,
						Type = rep.Type.ToString()
					});
				}
				result.Add(resultGoal);

				_requiredGoals += objetive.GoalValue;
				_repetitionsOfGoals += objetive.CurrentValue;
			}
			return result;
		}

		private List<TMVariable> GetTMVariables()
		{
			// Each key/value pair becomes one TMVariable, in the order the dictionary enumerates
			// them.
			if (TrainingManagerSceneService == null || TrainingManagerSceneService.GetReportVariables().Count == 0)
			{
				return null;
			}

			List<TMVariable> result = new List<TMVariable>();

			foreach (var kvp in TrainingManagerSceneService.GetReportVariables())
			{
				TMVariable var = new TMVariable();
				var.Key = kvp.Key;
				var.Value = kvp.Value;
				result.Add(var);
			}
			return result;
		}

		private List<MachineryCargoCycle> GetCargoCycles()
		{
			if (ObjectUtil.IsNull(_deformableTerrainsOperationsService))
			{
				return null;
			}

			List<LoadCycle> cycles = _deformableTerrainsOperationsService.GetLoadCycles();

			if (ObjectUtil.IsNull(cycles) || cycles.Count == 0)
			{
				return null;
			}

			List<MachineryCargoCycle> result = new List<MachineryCargoCycle>();

			for (int i = 0; i < cycles.Count; i++)
			{
				LoadCycle cycle = cycles[i];
				// CycleId is the position in the service's list, starting at 0. Time is floored to
				// whole seconds, so 12.7 becomes 12.
				MachineryCargoCycle resultCycle = new MachineryCargoCycle
				{
					CycleId = i,
					CargoUnloaded = cycle.CargoUnloaded,
					LostCargo = cycle.LostCargo,
					MaxPayload = cycle.MaxPayload,
					MaxCargoRatio = cycle.MaxCargoRatio,
					TimeInSeconds = Mathf.Floor(cycle.TimeInSeconds)
				};
				result.Add(resultCycle);
			}

			return result;
		}
	}
}
