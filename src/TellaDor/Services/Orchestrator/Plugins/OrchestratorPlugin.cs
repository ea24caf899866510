/*
 * Declares the orchestrator plugin lifecycle: initialize with a HUD progress message, dispose, and
 * events for initialized, disposed and error.
 */
using TellaDor.HUD;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public delegate void OrchestratorPluginEvent(IOrchestratorPlugin plugin);
    /// <summary>
    /// Error events carry a numeric group, a numeric code and a text reason.
    /// </summary>
    public delegate void OrchestratorPluginErrorEvent(int groupCode, int errorCode, string reason);

    public interface IOrchestratorPlugin
    {
        event OrchestratorPluginEvent OnPluginInitialized;
        event OrchestratorPluginEvent OnPluginDisposed;
        event OrchestratorPluginErrorEvent OnPluginError;

        void Initialize(IHUDMessage progressMessage);
        void Dispose();
    }    
}
