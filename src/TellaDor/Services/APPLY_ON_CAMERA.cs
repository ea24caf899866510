namespace TellaDor.Services
{
    /// <summary>
    /// Which camera an effect is applied to, or both.
    /// </summary>
    public enum APPLY_ON_CAMERA
    {
        PI_CAMERA,
        PO_CAMERA,
        BOTH
    }
}
