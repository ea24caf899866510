namespace ContextParamKeys
{
    /// <summary>
    /// How the trainee logs in, as the licence server's AUTHENTICATION_TYPE field gives it (0, unset,
    /// is read as BIOMETRY_AND_ID).
    /// </summary>
    public enum AuthenticationType
    {
        ID_CARD = 1,
        BIOMETRY = 2,
        BIOMETRY_AND_ID = 3
    }
}
