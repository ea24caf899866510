namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Group codes the training manager editor services report their failures under (see
    /// <see cref="ErrorCodes"/>): a second instance of a service is a services-group failure.
    /// </summary>
    public static class ServiceException
    {
        public const int ALREADY_INSTANCED = ErrorCodes.GROUP_SERVICES;
    }

    /// <summary>
    /// Error codes within the group of <see cref="ServiceException"/>: a service that failed to
    /// get ready because it was instanced twice.
    /// </summary>
    public static class ReadyStatus
    {
        public const int Failed = ErrorCodes.CODE_SERVICES_INSTANCED_TWICE;
    }
}
