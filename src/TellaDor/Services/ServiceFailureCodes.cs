namespace TellaDor.Services
{
    /// <summary>
    /// Names that some services pass as the group code of OnServiceFailed. They stand for groups of
    /// ErrorCodes, so the pair still resolves through ErrorResolver and error_codes.xml.
    /// </summary>
    public static class ServiceStartTypes
    {
        /// <summary>
        /// A service started a second time: the services group.
        /// </summary>
        public const int SERVICE_START_REACTIVATED = ErrorCodes.GROUP_SERVICES;

        /// <summary>
        /// A check made while the telemetry service starts: the telemetry group.
        /// </summary>
        public const int SERVICE_START_CHECK = ErrorCodes.GROUP_TELEMETRY;
    }

    /// <summary>
    /// Error code passed after a ServiceStartTypes group. Other services' own codes are cast to it,
    /// and it converts back to the int that OnServiceFailed takes.
    /// </summary>
    public struct ServiceFailedTypes
    {
        public static readonly ServiceFailedTypes SERVICE_FAIL_ALREADY_INSTANCED = new ServiceFailedTypes(ErrorCodes.CODE_SERVICES_INSTANCED_TWICE);

        private readonly int code;

        private ServiceFailedTypes(int code)
        {
            this.code = code;
        }

        public static explicit operator ServiceFailedTypes(int code)
        {
            return new ServiceFailedTypes(code);
        }

        public static implicit operator int(ServiceFailedTypes type)
        {
            return type.code;
        }
    }

    /// <summary>
    /// Group codes named by the kind of failure.
    /// </summary>
    public static class FailureType
    {
        /// <summary>
        /// A second instance of a service: the services group.
        /// </summary>
        public const int WrongInstance = ErrorCodes.GROUP_SERVICES;

        /// <summary>
        /// Something the replay needs is missing: the replay group.
        /// </summary>
        public const int NullReference = ErrorCodes.GROUP_REPLAY;
    }

    /// <summary>
    /// Error codes named by where the failure happened, paired with a FailureType group.
    /// </summary>
    public static class ServiceFailedScenario
    {
        /// <summary>
        /// The replay player service was instanced twice.
        /// </summary>
        public const int ReplayPlayer = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;

        /// <summary>
        /// The replay file has no open reader.
        /// </summary>
        public const int ReplayFile = ErrorCodes.CODE_REPLAY_READER_NULL;
    }

    /// <summary>
    /// Error codes of each ErrorCodes group named by word, cast to int where they are reported.
    /// </summary>
    public static class ErrorSubCodes
    {
        /// <summary>
        /// Codes of the ErrorCodes.SIMULATION group.
        /// </summary>
        public enum SIMULATION
        {
            InitializationFailed = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE
        }
    }
}
