/*
 * Orchestrator event codes; INITIAL_EVENT is fixed at 999.
 */
namespace TellaDor.EventLog
{
    public enum OrchestratorEventID
    {
        INITIAL_EVENT = 999
    }
}
