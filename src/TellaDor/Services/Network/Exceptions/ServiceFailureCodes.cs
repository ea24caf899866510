namespace TellaDor.Services.Network.Exceptions
{
    /// <summary>
    /// Group codes a service reports its failure under (see <see cref="ErrorCodes"/>).
    /// </summary>
    public static class ServiceFailureCode
    {
        /// <summary>
        /// A second instance of a scene service was initialized.
        /// </summary>
        public const int DuplicateServiceError = ErrorCodes.GROUP_SERVICES;
    }

    /// <summary>
    /// Error codes within the <see cref="ServiceFailureCode"/> groups.
    /// </summary>
    public static class ServiceFailureReason
    {
        /// <summary>
        /// The application itself misused the service: here, initialized it twice.
        /// </summary>
        public const int ApplicationError = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
    }
}
