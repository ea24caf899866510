using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// The audio of products whose sounds go quiet while a locution is spoken
    /// (Product_Mute_Sounds_On_Speak): it follows the speech engine and is muted from the start of
    /// each spoken text to its end (the sound engine is suspended). Otherwise it is the global audio
    /// service.
    /// </summary>
    public class MachineryGlobalAudioService : GlobalAudioService
    {
        /// <summary>
        /// True while a text is being spoken.
        /// </summary>
        public bool IsMuted { get; private set; }

        private void OnEnable()
        {
            Speaker.OnSpeakStart += OnSpeakStart;
            Speaker.OnSpeakComplete += OnSpeakComplete;
        }

        private void OnDisable()
        {
            Speaker.OnSpeakStart -= OnSpeakStart;
            Speaker.OnSpeakComplete -= OnSpeakComplete;
            OnSpeakComplete(null);
        }

        private void OnSpeakStart(Wrapper wrapper)
        {
            IsMuted = true;
            AkSoundEngine.Suspend(false);
        }

        private void OnSpeakComplete(Wrapper wrapper)
        {
            IsMuted = false;
            AkSoundEngine.WakeupFromSuspend();
        }
    }
}
