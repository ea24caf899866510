using MojoSharp.Context;
using MojoSharp.SmartObjects;
using TrainingManager;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The instructor station's side of the exercise: the exercise, its scripts, objectives,
    /// media and report run on the simulator, so here they are empty and the commands do nothing.
    /// </summary>
    public partial class PITrainingManagerSceneService
    {
        public string ParsingErrors { get; set; } = string.Empty;

        public SmartUserVehicle SmartUserVehicle => null;
        public SmartExercise SmartExercise => null;
        public TrainingManagerScenePrefabs Prefabs => null;

        public void EndExercise()
        {
        }

        public void Reboot()
        {
        }

        public void AddSmartObject(SmartObject smartGo)
        {
        }

        public void DeclareObjective(TMGoal goal)
        {
        }

        public Objective GetObjective(TMGoal goal) => null;

        public string GetExerciseFolder() => string.Empty;
        public string VideoPathRoot() => string.Empty;
        public string GifPathRoot() => string.Empty;
        public string AudioPathRoot() => string.Empty;

        public void PlayAudioClip(string id)
        {
        }

        public void LoadAudioClip(string id, string path)
        {
        }

        public void StopAudioClip()
        {
        }

        public void SetReportVariable(string key, string value)
        {
        }

        public string GetReportVariable(string key) => null;

        public void RemoveReportVariable(string key)
        {
        }

        public T GetStep<T>() where T : BaseTrainingManagerStep => null;
    }
}
