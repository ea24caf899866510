namespace TellaDor.Services
{
    /// <summary>
    /// Base interface for all services that are Scene dependant.
    /// The methods specified are considered the parts of the lifecycle of a service as it lives within a scene.
    /// </summary>
    public interface ISceneService : IService
    {
        /// <summary>
        /// Action triggered as soon as the exercise configuration object is available in the scene.
        /// Each service is responsible to retrieve its related configuration (services may have independent data).
        /// </summary>
        /// <param name="exerciseConfiguration"></param>
        void InitializeInScene(IExerciseConfiguration exerciseConfiguration);

        /// <summary>
        /// Action triggered by the bootstrapper as soon as the scene is being unloaded.
        /// Each service is responsible to rest their internal state to their default values.
        /// </summary>
        void FinalizeInScene();

        /// <summary>
        /// Al services are responsible to react when the Exercise ends and provide a way to get the results if applicable.
        /// </summary>
        void OnExerciseEndInScene();
    }
}
