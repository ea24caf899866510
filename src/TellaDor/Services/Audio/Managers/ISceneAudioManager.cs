namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Interface to indicate methods executed by the Audio service when Scene and Exercise contexts are initialized.
    /// The Interface does not indicate which methods are expected to be executed when the Exercise ends since that is not a current use case and anyway would depend on the context of the manager.
    /// </summary>
    public interface ISceneAudioManager
    {
        /// <summary>
        /// Init runs when the context starts, Finish when it ends.
        /// </summary>
        void Init();
        void Finish();
    }
}
