namespace TellaDor.Services
{
    /// <summary>
    /// Group codes by the kind of failure; values come from <see cref="GROUP_TAGS"/>.
    /// </summary>
    public static class ErrorType
    {
        public const int UNITIALIZED = (int)GROUP_TAGS.SERVICES;
        public const int Input = (int)GROUP_TAGS.INPUT;
        public const int Babel = (int)GROUP_TAGS.BABEL_SERVICE;
    }

    /// <summary>
    /// Group codes by the module that failed.
    /// </summary>
    public static class MODULE
    {
        public const int RearviewService = (int)GROUP_TAGS.REARVIEW;
    }

    /// <summary>
    /// Error codes of the rear-view module.
    /// </summary>
    public static class ERROR
    {
        public const int SERVICE_ALREADY_INITIALIZED = 1;
        public const int ADD_RETROVISOR_IN_LIST = 2;
        public const int CONFIG_RETROVISOR_CAMERA_FAILED = 3;
    }

    /// <summary>
    /// Group codes of the vehicle services.
    /// </summary>
    public static class UnityResultCode
    {
        public const int VEHICLE_ALREADY_EXISTS = (int)GROUP_TAGS.VEHICLE_SERVICE;
    }

    /// <summary>
    /// Error codes of the vehicle services.
    /// </summary>
    public static class UnityErrors
    {
        public const int VEHICLE_INSTANCED_TWICE = 1;
    }

    /// <summary>
    /// Error groups the scene services and the entity factory report under (see <see cref="ErrorCodes"/>).
    /// </summary>
    public enum ExceptionTypes
    {
        SceneServiceManager_ERROR = ErrorCodes.GROUP_SERVICES,
        SMKException_ENTITY_FACTORY = ErrorCodes.GROUP_ENTITIES_FACTORY
    }

    /// <summary>
    /// Error codes within the groups of <see cref="ExceptionTypes"/>.
    /// </summary>
    public enum ErrorNumbers
    {
        ERROR_SSM_SERVICE_HAS_ALREADY_BEEN_INSTANCED = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE,
        ERROR_EF_ENTITY_NOT_FOUND = ErrorCodes.CODE_ENTITYFACTORY_PREFAB_NOT_FOUND
    }

    /// <summary>
    /// The code a service reports when it cannot go on (the instance-twice failure of group 19).
    /// </summary>
    public static class ErrorSeverity
    {
        public const int FATAL = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
    }

    /// <summary>
    /// Error groups of the services: a second instance, or a database that could not be read.
    /// </summary>
    public enum ServiceErrors
    {
        INSTANCE_FAILED = ErrorCodes.GROUP_SERVICES,
        DATABASE = ErrorCodes.GROUP_VEHICLE_FACTORY
    }

    /// <summary>
    /// When a service failed, as the error code of its report: before the exercise started.
    /// </summary>
    public enum TInitializationPhase
    {
        BEFORE_EXERCISE = 1
    }

    /// <summary>
    /// Error groups a scene service reports: a second instance of it, or a data bus failure.
    /// </summary>
    public static class ServiceError
    {
        public const int MultipleInclusionServiceError = ErrorCodes.GROUP_SERVICES;
        public const int DataBusError = ErrorCodes.GROUP_DATABUS;
    }
}
