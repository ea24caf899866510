/*
 * Declares a rebootable orchestrator plugin with separate finalize calls for the scene and for the
 * exercise.
 */
namespace TellaDor.Services.Orchestrator.Plugins
{
    public interface IServicesLoaderPlugin : IOrchestratorPlugin, IRebootable
    {
        void FinalizeInScene();
        void FinalizeInExercise();
    }
}
