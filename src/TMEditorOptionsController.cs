/*
 * Mirrors three exercise option flags in UI toggles. When the global service reports a loaded
 * exercise template, the handler copies the flags into the toggles. Each public method copies one
 * toggle's state back into the same options object, so edits go straight into the loaded exercise.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using TellaDor.Services;

public class TMEditorOptionsController : MonoBehaviour
{
    [SerializeField] private Toggle showGoalsAtStart;
    [SerializeField] private Toggle showInfractionCounter;
    [SerializeField] private Toggle showInfractionPopups;


    private ITrainingManagerEditorGlobalService tmGlobalService;

    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService)
    {
        this.tmGlobalService = tmGlobalService;
        // Subscribing at injection makes the toggles refresh on each successful template load
        // after that.
        tmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
    }

    private void HandleOnLoadExerciseTemplateSuccess()
    {
        showGoalsAtStart.isOn = tmGlobalService.Exercise.TrainingManagerExercise.Options.ShowGoalsAtStart;
        showInfractionCounter.isOn = tmGlobalService.Exercise.TrainingManagerExercise.Options.ShowInfractionCounter;
        showInfractionPopups.isOn = tmGlobalService.Exercise.TrainingManagerExercise.Options.ShowInfractionPopups;
    }

    public void ShowGoalsAtStart()
    {
        // Requires Exercise and its nested options to exist, as they do once a template has
        // loaded.
        tmGlobalService.Exercise.TrainingManagerExercise.Options.ShowGoalsAtStart = showGoalsAtStart.isOn;
    }

    public void ShowInfractionCounter()
    {
        tmGlobalService.Exercise.TrainingManagerExercise.Options.ShowInfractionCounter = showInfractionCounter.isOn;
    }

    public void ShowInfractionPopups()
    {
        tmGlobalService.Exercise.TrainingManagerExercise.Options.ShowInfractionPopups = showInfractionPopups.isOn;
    }
}
