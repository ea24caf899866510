namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Injects the scene container's dependencies into the loaded scenes' objects.
    /// </summary>
    public interface ISceneInjectPlugin : IOrchestratorPlugin
    {
    }
}
