namespace TellaDor.Services
{
    /// <summary>
    /// Which camera an effect is applied to, or both.
    /// </summary>
    public enum APPLY_ON_CAMERA
    {
        PI_CAMERA,
        PO_CAMERA,
        BOTH,
        // The names the debug buttons use: PI and PO are the instructor's and the operator's
        // camera; cloned in PO applies on both.
        PI = PI_CAMERA,
        PO = PO_CAMERA,
        PI_CLONED_IN_PO = BOTH
    }
}
