/*
 * Lists up to ten training goals, each with its localized name and its current and target values,
 * and shows or hides the panel when the display-objectives option changes. Initialization destroys
 * the object when there are no objectives, and on portrait screens it sets the goal grid's
 * constraint count to 10. ShowComponent loads the goals, and Update does nothing until it has run.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using MojoSharp.Context;
using System.Collections.Generic;
using TellaDor.Services.TrainingManager;

namespace TellaDor.HUD
{
	public class HCOM_IG_GoalsPanel : AbstractHComponent
	{
		[Inject]
		ITrainingManagerSceneService _tmSceneService;
		[Inject]
		ITrainingManagerGlobalService _tmGlobalService;
		[Inject]
		ILocalizationService _localizationService;

		private HDES_IG_GoalsPanel _descriptor;

		private List<TrainingManager.TMGoal> _tmGoals;

		bool _currentDisplayObjectives;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor desc)
		{
			base.InitializeComponent(screen, desc);
			_descriptor = (HDES_IG_GoalsPanel)desc;

			if (_tmGlobalService.GetObjectives().Count == 0)
			{
				gameObject.SetActive(false);
				Destroy(gameObject);
			}
			else
			{
				if (Screen.width < Screen.height)
				{
					_descriptor.goalsBody.constraintCount = 10;
				}
			}
		}

		public override void ShowComponent(object screenData)
		{
			if (!gameObject.activeSelf)
				return;

			_currentDisplayObjectives = _tmGlobalService.GetDisplayObjectives();
			_tmGoals = _tmGlobalService.GetObjectives();

			// There are ten fixed slots, and any slot past the goal count is hidden. For example,
			// 3 goals leave slots 3 to 9 inactive.
			for (int i = 0; i < 10; i++)
			{
				if (_tmGoals==null || _tmGoals.Count <= i)
				{
					_descriptor.goals[i].SetActive(false);
				}
				else
				{
					_descriptor.goals[i].SetGoalName(_localizationService.Get(_tmGoals[i].Alias));
					UpdateGoalValue(i);
				}
			}
		}

		void Update ()
		{
			if (_tmGoals == null)
				return;

			// Goal values are refreshed every frame only while objectives are being displayed.
			if (_tmGlobalService.GetDisplayObjectives())
				UpdateGoalsValue();

			ShowPanel();
		}

		void ShowPanel()
		{
			// The panel is toggled only when the option actually changes, not on every frame.
			if( _currentDisplayObjectives != _tmGlobalService.GetDisplayObjectives())
			{
				_currentDisplayObjectives = _tmGlobalService.GetDisplayObjectives();
				_descriptor.panel.SetActive(_currentDisplayObjectives);
			}
		}

		void UpdateGoalsValue()
		{
			for (int i = 0; i < _tmGoals.Count; i++)
			{
				UpdateGoalValue(i);
			}
		}

		void UpdateGoalValue(int index)
		{
			Objective goal = _tmSceneService.GetObjective(_tmGoals[index]);
			_descriptor.goals[index].SetGoalValue(goal.CurrentValue, goal.GoalValue);
		}
	}
}
