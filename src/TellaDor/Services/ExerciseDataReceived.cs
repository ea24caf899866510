/*
 * A handler that receives an exercise configuration and its string-keyed parameters.
 */
using System.Collections.Generic;

namespace TellaDor.Services {
    public delegate void ExerciseDataReceived(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams);
}
