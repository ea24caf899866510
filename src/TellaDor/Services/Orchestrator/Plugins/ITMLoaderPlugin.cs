namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Sets up the scene for the training manager editor before the exercise starts.
    /// </summary>
    public interface ITMLoaderPlugin : IOrchestratorPlugin
    {
    }
}
