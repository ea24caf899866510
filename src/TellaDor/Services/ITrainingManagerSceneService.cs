/*
 * Runtime training-manager scene service that also carries ITrainingManagerStepManager's members.
 * It ends and reboots the exercise and raises OnExerciseEnded. It exposes the smart user vehicle,
 * the exercise and the prefabs, declares goals as objectives, returns media folder roots, loads
 * and plays audio clips by id, and keeps string report variables.
 */
using MojoSharp.Context;
using MojoSharp.SmartObjects;
using System.Collections.Generic;
using TrainingManager;

namespace TellaDor.Services
{
    
    public interface ITrainingManagerSceneService : ISceneService, TellaDor.Services.TrainingManager.ITrainingManagerStepManager
    {
        event System.Action OnExerciseEnded;
        void EndExercise();
        void Reboot();
        /// <summary>
        /// Settable string, so parsing errors can be written in and read back.
        /// </summary>
        string ParsingErrors { get; set; }

        SmartUserVehicle SmartUserVehicle { get; }
        SmartExercise SmartExercise { get; }
        TrainingManagerScenePrefabs Prefabs { get; }

        void AddSmartObject(SmartObject smartGo);
        void DeclareObjective(TMGoal goal);
        Objective GetObjective(TMGoal goal);
        string GetExerciseFolder();
        string VideoPathRoot();
        string GifPathRoot();
        string AudioPathRoot();
        void PlayAudioClip(string id );
        /// <summary>
        /// Takes both an id and a path, while PlayAudioClip takes only an id.
        /// </summary>
        void LoadAudioClip(string id, string path);
        void StopAudioClip();

        /// <summary>
        /// Report variables are string key/value pairs; GetReportVariables returns all of them as a
        /// Dictionary&lt;string, string&gt;.
        /// </summary>
        void SetReportVariable(string key, string value);
        string GetReportVariable(string key);
        Dictionary<string, string> GetReportVariables();
        void RemoveReportVariable(string key);
    }
}
