/*
 * Scene service used for testing: scene initialization raises an error through ErrorHandler
 * instead of reporting ready, and the end-of-exercise and finalize steps do nothing. It lets the
 * scene-service error path be exercised.
 */
using TellaDor.Exceptions;

namespace TellaDor.Services
{
    /// <summary>
    /// Testing scene service, inherits from AbstractService
    /// </summary>
    public class TestSceneService : AbstractService, ISceneService
    {
        private ErrorHandler errorHandler;

        #region ISceneService interface

        public TestSceneService(ServiceHelper serviceHelper, ErrorHandler errorHandler) : base(serviceHelper)
        {
            this.errorHandler = errorHandler;
        }

        /// <summary>
        /// Raises the error and returns without signaling ready.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // Raise a single error
            errorHandler.RaiseError(999999, 1, "test init error");
        }

        /// <summary>
        /// Nothing to release at exercise end or on finalize.
        /// </summary>
        public void OnExerciseEndInScene() { }

        public void FinalizeInScene() { }

        /// Notifications events
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        #endregion
    }
}
