namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Audio manager of the windscreen wipers. duration is the length, in seconds, of the sound of
    /// one sweep; the audio debug window shows and tunes it.
    /// </summary>
    public class WipersAudioManager : BaseAudioManager
    {
        public float duration;
    }
}
