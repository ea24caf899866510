/*
 * Declares an orchestrator plugin that exposes the exercise configuration and its parameters as a
 * string-to-string dictionary.
 */
using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public interface IExerciseConfigurationPlugin : IOrchestratorPlugin
    {
        IExerciseConfiguration ExerciseConfiguration { get; }
        Dictionary<string, string> ExerciseParams { get; }
    }
}
