/*
 * Global service used for testing: its global initialization raises an error through ErrorHandler
 * and never reports itself ready, so it exercises the failure handling of whatever initializes
 * global services.
 */
using TellaDor.Exceptions;

namespace TellaDor.Services
{
    /// <summary>
    /// Testing global service
    /// </summary>
    public class TestGlobalService : AbstractService, IGlobalService
    {
        private ErrorHandler errorHandler;

        public TestGlobalService(ServiceHelper serviceHelper, ErrorHandler errorHandler) : base(serviceHelper)
        {
            this.errorHandler = errorHandler;
        }

        #region IService interface

        /// Notifications events
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        #endregion

        #region IGlobalService interface

        /// <summary>
        /// Neither IsServiceReady nor OnServiceReady is touched here, so this service only reports
        /// through the error handler.
        /// </summary>
        public void GlobalInitialization()
        {
            // Raise a single error
            errorHandler.RaiseError(999999, 1, "test init error");
        }

        #endregion
    }
}
