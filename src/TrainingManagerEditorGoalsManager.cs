/*
 * Edits the goals of the exercise held by the ExerciseTemplate given to Init, keyed by alias.
 * Goals built from an alias and a repetition count are added straight to the exercise, which also
 * handles lookup and removal. Validate returns 11 when any alias is shared and 0 otherwise,
 * including when the goal list is null.
 */
using System;
using System.Collections.Generic;
using TrainingManager;
using MojoSharp.Validation;

public class TrainingManagerEditorGoalsManager : ITrainingManagerEditorItemsManager<TMGoal, String>
{
    private TellaDor.ExerciseTemplate _exerciseTemplate;

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMGoal item) {
       
    }

    /// <summary>
    /// Always adds a new goal without checking for an existing alias, so a repeated alias only
    /// shows up in Validate.
    /// </summary>
    public TMGoal AddOrModify(String alias, int count) 
    {
        TMGoal item = new TMGoal();
        item.Alias = alias;
        item.Repetitions = count;

        _exerciseTemplate.TrainingManagerExercise.AddGoal(item);

        return item;
    }

    /// <summary>
    /// SetItem has an empty body, so this overload stores nothing and only returns the alias.
    /// </summary>
    public String AddOrModify(TMGoal item)
    {
        SetItem(item);
        return item.Alias;
    }

    public void AddOrModify(List<TMGoal> goals) {
        _exerciseTemplate.TrainingManagerExercise.AddGoals(goals);
    }

    public TMGoal GetItem(string alias)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetGoal(alias);
    }

    public void DeleteItem(string alias)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveGoal(alias);
    }

    public int Validate()
    {
        if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.Goals)) 
        {
            foreach (var item in _exerciseTemplate.TrainingManagerExercise.Goals)
            {
                if (!Unique(item.Alias))
                {
                    return 11;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Counts exact alias matches and requires exactly one; an alias that no goal has also fails.
    /// </summary>
    public bool Unique(string name)
    {
        int count = 0;
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.Goals) {
            if (item.Alias.Equals(name)) {
                count++;
            }
        }

        if (count != 1) {
            return false;
        }

        return true;
    }
}
