namespace SMKDefinitions
{
    /// <summary>
    /// Error codes by where the error comes from.
    /// </summary>
    public static class ErrorType
    {
        /// <summary>
        /// An error in data that comes from outside the program (configuration, product files).
        /// </summary>
        public const int EXTERNAL_ERROR = 1;

        /// <summary>
        /// Error groups of the input and Babel hardware installers, and of a service that was not
        /// initialized (instanced twice).
        /// </summary>
        public const int Input = ErrorCodes.GROUP_INPUT;
        public const int Babel = ErrorCodes.GROUP_BABEL_SERVICE;
        public const int UNITIALIZED = ErrorCodes.GROUP_SERVICES;
    }
}
