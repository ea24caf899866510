namespace TellaDor.Exceptions
{
    /// <summary>
    /// Error groups shared by every layer, used as the group of an <see cref="SMKException"/> (the
    /// first half of the "group_code" key of the error table). They sit below the
    /// <see cref="GROUP_TAGS"/> service groups.
    /// </summary>
    public enum CommonErrorCodes
    {
        /// <summary>
        /// A required field, file or definition is missing (codes in <see cref="NullFieldErrorCodes"/>).
        /// </summary>
        NullField = 1
    }

    /// <summary>
    /// Codes of the <see cref="CommonErrorCodes.NullField"/> group. Code 1 is a HUD element type that
    /// the definition map doesn't define.
    /// </summary>
    public enum NullFieldErrorCodes
    {
        /// <summary>
        /// A definition file could not be read.
        /// </summary>
        UndefinedFile = 2
    }
}
