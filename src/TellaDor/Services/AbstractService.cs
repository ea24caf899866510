namespace TellaDor.Services
{
    /// <summary>
    /// Base for the services that are plain classes built by the container. Keeps the readiness
    /// flag and the service name, and checks through the scene's <see cref="ServiceHelper"/> that
    /// the service initializes once; each service declares its own OnServiceReady /
    /// OnServiceFailed events and raises them.
    /// </summary>
    public abstract class AbstractService : IService
    {
        /// <summary>
        /// Message for OnServiceFailed when the service is initialized twice; {0} is the service name.
        /// </summary>
        protected const string SERVICE_INITIALIZED_TWICE_ERRMSG = "Service {0} has been instanced twice";

        protected readonly ServiceHelper serviceHelper;

        protected AbstractService(ServiceHelper serviceHelper)
        {
            this.serviceHelper = serviceHelper;
        }

        /// <summary>
        /// Defaults to the full name of the service's type.
        /// </summary>
        public virtual string ServiceName { get { return GetType().FullName; } }

        public bool IsServiceReady { get; protected set; }

        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// True when a service of this type was already initialized in the scene.
        /// </summary>
        protected bool CheckInstance()
        {
            return serviceHelper != null && serviceHelper.CheckInstance(this);
        }
    }
}
