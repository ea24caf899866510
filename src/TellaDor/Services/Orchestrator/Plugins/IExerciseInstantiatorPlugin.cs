namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Creates the exercise state machine, the last step of the loading sequence.
    /// </summary>
    public interface IExerciseInstantiatorPlugin : IOrchestratorPlugin
    {
    }
}
