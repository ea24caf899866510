namespace TellaDor.Exceptions
{
    /// <summary>
    /// Group codes of the errors services report, taken from <see cref="GROUP_TAGS"/> so the error
    /// handler logs them under the right group.
    /// </summary>
    public static class ExceptionID
    {
        public const int General = (int)GROUP_TAGS.SERVICES;
        public const int PopUpMessageService = (int)GROUP_TAGS.GUI;
    }

    /// <summary>
    /// Error codes by how serious the failure is.
    /// </summary>
    public static class ExceptionPriority
    {
        public const int MEDIUM = 2;
    }

    /// <summary>
    /// Group code of the layer that raised the error.
    /// </summary>
    public static class ExceptionLayer
    {
        public const int SERVICE = (int)GROUP_TAGS.SERVICES;
    }

    /// <summary>
    /// Error codes within a group.
    /// </summary>
    public static class ExceptionCode
    {
        public const int INSTANCE_TWICE = 1;
        public const int COMPONENT_NOT_FOUND = 2;
        public const int PIECE_LOAD_ERROR = 3;
        public const int ServicesTwiceInstanced = (int)GROUP_TAGS.SERVICES;
    }

    /// <summary>
    /// Error codes by level.
    /// </summary>
    public static class ExceptionlevelBase
    {
        public const int Warning = 1;
    }
}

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
