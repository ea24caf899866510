using TrainingManager;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Public interface of the whole ExerciseTemplate structure
    /// </summary>
    public interface ITrainingManagerEditorGlobalService : IGlobalService
    {
        /// <summary>
        /// Whole-exercise editor state that lasts across scenes: the template, its path and the
        /// managers for each item kind.
        /// </summary>
        DataSources DataSources { get; }
        ExerciseTemplate Exercise { get; }
        string ExercisePath { get; }
        TrainingManagerEditorAssetsManager TMAssetsManager { get; }
        TrainingManagerEditorLogSimAssetsManager TMLogSimAssetsManager { get; }
        TrainingManagerEditorTriggersManager TMTriggersManager { get; }
        TrainingManagerEditorSpawnPointsManager TMSpawnPointsManager { get; }
        TrainingManagerEditorPalletsManager TMPalletsManager { get; }

        void CreateExerciseTemplate();

        void SaveExerciseTemplate();

        /// <summary>
        /// OnLoadExerciseTemplateSuccess fires only when loading succeeds; listen to it before
        /// reading Exercise.
        /// </summary>
        void LoadExerciseTemplate(string path);

        string[] GetParamValues(string paramToPopulate);

        /// <summary>
        /// With sharedKey set, the parameter is stored as a shared key for the exercise.
        /// </summary>
        void AddExerciseParam(string paramName, string value, bool sharedKey = true);

        string GetExerciseParam(string paramName);

        void SetTrainingManagerEvaluationMode(bool objetives, bool points, bool evaluation);

        /// <summary>
        /// Validates the exercise. Returns 0 when exercise is valid.
        /// Builds a list of errors and output it through Debug.Log
        /// </summary>
        /// <returns>0 when the exercise is valid.</returns>
        int ValidateExercise();
        /// <summary>
        /// Maps an error id from ValidateExercise to the first item that caused it.
        /// </summary>
        string FirstWrongItem(int errorId);

        event System.Action OnLoadExerciseTemplateSuccess;
        event System.Action OnSaveExerciseTemplateSuccess;
        event System.Action OnNewExercise;

        /// <summary>
        /// Looks up a locution text by its alias.
        /// </summary>
        TMText GetLocution(string alias);
    }
}
