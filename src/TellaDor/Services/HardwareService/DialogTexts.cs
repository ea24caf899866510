namespace TellaDor.Services.HardwareService
{
    /// <summary>
    /// Error groups whose text the error table shows in a dialog when the hardware check fails.
    /// </summary>
    public static class DialogTexts
    {
        public const int HardwareServiceNoSimucubeConnected = (int)GROUP_TAGS.HARDWARE_SERVICE;
    }
}
