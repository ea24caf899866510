/*
 * Training manager step that attaches the exercise's script lists to two existing smart objects
 * from TmService: the user vehicle scripts go to SmartUserVehicle and the runtime scripts to
 * SmartExercise. Both go through the base LoadScripts, with the vehicle's scripts loaded first.
 * The step does nothing on Update or on finalize.
 */
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TrainingManager;

public class SpecialScriptsTMStep : BaseTrainingManagerStep
{
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        LoadVehicleScripts(exerciseConfiguration);
        LoadExerciseScripts(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }

    private void LoadVehicleScripts(IExerciseConfiguration exerciseConfiguration)
    {
        var userVehicle = TmService.SmartUserVehicle;
        LoadScripts(userVehicle, exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.UserVehicleScripts, null);
    }

    private void LoadExerciseScripts(IExerciseConfiguration exerciseConfiguration)
    {
        SmartExercise exercise = TmService.SmartExercise;
        LoadScripts(exercise, exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.RuntimeScripts, null);
    }
}
