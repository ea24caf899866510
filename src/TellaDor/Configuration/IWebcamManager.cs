namespace TellaDor.Configuration
{
    /// <summary>
    /// A camera feed shown on the instructor's panel (a webcam or an IP camera): initialize it,
    /// play it when the panel opens, toggle it on click, and release it.
    /// </summary>
    public interface IWebcamManager
    {
        /// <summary>
        /// False when the camera cannot be opened; the caller then calls Finalize.
        /// </summary>
        bool TryToInitialize();
        void AutomaticPlay();
        void OnClick();
        void Finalize();
    }
}
