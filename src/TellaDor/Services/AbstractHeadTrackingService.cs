/*
 * Base for head-tracking services. The service name is the runtime type's full name, and the
 * readiness flag can be set only by subclasses. Centering, global initialization and both events
 * are left abstract.
 */
namespace TellaDor.Services
{
    public abstract class AbstractHeadTrackingService : IHeadTrackingService
    {
        private bool _IsServiceReady;

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady
        {
            get { return _IsServiceReady; }
            protected set { _IsServiceReady = value; }
        }

        public abstract void ResetCentering();
        public abstract void GlobalInitialization();
        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;
    }
}
