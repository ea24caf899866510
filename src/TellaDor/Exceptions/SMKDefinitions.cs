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
    }
}
