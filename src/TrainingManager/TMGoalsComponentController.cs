/*
 * Keeps the editor's table of selected exercise goals in step with the loaded exercise. On
 * injection it registers itself with the dialog manager, builds SelectedGoals from the current
 * exercise's goals or as an empty list, binds the table to it and listens for template loads,
 * which rebuild the list the same way. Goals picked in the goals dialog are added by AcceptGoal
 * unless their alias is already in the table. The selected row can be removed or given a
 * repetition count.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager.UI;
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace TrainingManager
{
public class TMGoalsComponentController : MonoBehaviour
{
    private DataSources             _dataSources;
    private TMGoal                  _currentSelectedGoal;
    private TMGoal                  _currentSourceGoal;

    private bool _dirty;
    public GoalsDialog GoalsDialog;
    public TableExerciseGoals TableTmExerciseGoals;
    private ITrainingManagerEditorGlobalService _tmGlobalService;
    private TMDialogManager _dialogManager;

    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, TMDialogManager dialogManager)
    {
        _tmGlobalService = tmGlobalService;
        _dialogManager = dialogManager;
        // Lets TMDialogManager.StoreGoal call Refresh on this controller after a goal is stored.
        _dialogManager.SetGoalsController(this);

        _dataSources = tmGlobalService.DataSources;
        InitGoals(tmGlobalService);
        TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;
        // Paired with the unsubscription in OnDestroy.
        _tmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
    }

    private void OnDestroy()
    {
        _tmGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
    }

    private void InitGoals(ITrainingManagerEditorGlobalService tmGlobalService)
    {
        if (tmGlobalService.Exercise != null && tmGlobalService.Exercise.TrainingManagerExercise.Goals != null)
        {
            _dataSources.SelectedGoals = new ObservableList<TMGoal>(tmGlobalService.Exercise.TrainingManagerExercise.Goals, true);
        }
        else
        {
            _dataSources.SelectedGoals = new ObservableList<TMGoal>(true);
        }
    }

    public void Refresh()
    {
        _dataSources.SelectedGoals.Clear();
        _dataSources.SelectedGoals = null;
        // Rebuilds the list from the exercise, then localizes its goals before the table is bound
        // again.
        InitGoals(_tmGlobalService);
        (_tmGlobalService as TrainingManagerEditorGlobalService).LocalizeGoals(_dataSources.SelectedGoals.ToList());
        // Each rebuild assigns a new list, so the table's DataSource must be set again or it keeps
        // showing the old one.
        TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;
    }

    private void HandleOnLoadExerciseTemplateSuccess()
    {
        if (_dataSources.SelectedGoals != null)
        {
            _dataSources.SelectedGoals.Clear();
        }
        TmExercise exercise = _tmGlobalService.Exercise.TrainingManagerExercise;
        _dataSources.SelectedGoals = exercise.Goals != null
            ? new ObservableList<TMGoal>(exercise.Goals, true)
            : new ObservableList<TMGoal>(true);
        TableTmExerciseGoals.DataSource = _dataSources.SelectedGoals;

    }

    public void Save()
    {
    }

    public void ShowGoalsPopup()
    {
        _dialogManager.OpenGoalDialog();
    }

    #region ACCEPT / CANCEL BUTTONS

    public void AcceptGoal()
    {
        if (_currentSourceGoal == null)
        {
            _dialogManager.CloseGoalsDialog();
            return;
        }
        // Aliases are compared exactly: a goal whose alias is already in the table is not added,
        // and the selection is cleared. Null aliases never count as duplicates.
        if (TableTmExerciseGoals.DataSource.Any(f => f.Alias != null && f.Alias == _currentSourceGoal.Alias))
        {
            Debug.Log("Ya existe!!!");
            _currentSelectedGoal = null;
        }
        else
        {
            _currentSelectedGoal = _currentSourceGoal;
            // New goals start at one repetition, and the new last row is selected.
            _currentSelectedGoal.Repetitions = 1;
            _dataSources.SelectedGoals.Add(_currentSelectedGoal);
            TableTmExerciseGoals.Select(_dataSources.SelectedGoals.Count - 1);
        }
        _dialogManager.CloseGoalsDialog();
    }

    public void CancelGoal()
    {
        _dialogManager.CloseGoalsDialog();
    }

    #endregion

    #region List Event Handling

    public void HandleOnSelectGoal(int index, ListViewItem item)
    {
        _currentSelectedGoal = TableTmExerciseGoals.DataSource[index];
    }

    public void HandleOnDeSelectGoal(int index, ListViewItem item)
    {
        _currentSelectedGoal = null;
    }


	public void HandleOnSelectGoalFromDialog(int index, ListViewItem item)
	{
	    // The item's owner is cast to ListViewGoals so the goal comes from the dialog list's own
	    // data source, not from the exercise table.
	    var o = (ListViewGoals)(object)item.Owner;
		_currentSourceGoal = o.DataSource[index];
	}

	public void HandleOnDeSelectGoalFromDialog(int index, ListViewItem item)
	{
	    _currentSourceGoal = null;
	}

    public void HandleRemoveSelectedGoal(TMGoal goal)
    {
        if (goal.IsNull())
        {
            return;
        }

        _dataSources.SelectedGoals.Remove(goal);
    }

    public void HandleDeleteGoal()
    {
        if (_currentSelectedGoal.IsNull())
        {
            return;
        }

        DeleteGoal(_currentSelectedGoal);
    }

    public void DeleteGoal(TMGoal value)
    {
        _dataSources.SelectedGoals.Remove(value);
    }

    #endregion

    #region Numbers Input Fields Handling

    public void SetRepetitions(string points)
    {
        if (_currentSelectedGoal == null)
        {
            return;
        }

        int number;
        // Non-integer text leaves the count unchanged; UpdateItems redraws the table rows.
        if (int.TryParse(points, out number))
        {
            _currentSelectedGoal.Repetitions = number;
            TableTmExerciseGoals.UpdateItems();
        }
    }

    #endregion
}
}
