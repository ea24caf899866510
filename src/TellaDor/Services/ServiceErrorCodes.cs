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
}
