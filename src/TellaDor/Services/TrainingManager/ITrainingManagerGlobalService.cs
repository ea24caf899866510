/*
 * Declares a global service that loads exercise templates from a path, exposes goals and options,
 * selects a file, clears state and toggles the objectives display.
 */
using System.Collections.Generic;
using TrainingManager;

namespace TellaDor.Services.TrainingManager
{
    public interface ITrainingManagerGlobalService : IGlobalService
    {        
        IExerciseTemplate LoadExercise(string path);
        List<TMGoal> GetObjectives();
        Options GetOptions();
        void SelectTMFile();
        void Clear();
        void SetDisplayObjectives(bool display);
        bool GetDisplayObjectives();
    }
}
