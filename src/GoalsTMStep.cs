/*
 * Training manager step whose only work is declaring each of the exercise's goals as an objective
 * with TmService when the scene initializes. A null goal list declares nothing, and Update and
 * FinalizeInScene do nothing.
 */
using TellaDor;
using TrainingManager;
using UnityEngine;
using Zenject;

public class GoalsTMStep : BaseTrainingManagerStep
{
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        LoadGoals(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }

    private void LoadGoals(IExerciseConfiguration exerciseConfiguration)
    {
        if (exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Goals == null)
            return;
        
        foreach (var goal in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Goals)
        {
            TmService.DeclareObjective(goal);
        }
    }
}
