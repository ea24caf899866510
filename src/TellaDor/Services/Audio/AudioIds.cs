namespace TellaDor.Services.Audio
{
    /// <summary>
    /// Names an event or a game parameter of the sound bank (see <see cref="AudioConstants"/>).
    /// </summary>
    public class AudioID
    {
        public AudioID(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Names a switch, a state or an auxiliary send of the sound bank (see <see cref="AudioConstants"/>).
    /// </summary>
    public class AudioGroupID
    {
        public AudioGroupID(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Handle of one playing event, as the audio service returns it from PlayEvent; pass it back to
    /// StopEvent to stop that same sound.
    /// </summary>
    public class PlayingAudioId
    {
        public PlayingAudioId(uint playingId, string eventName)
        {
            PlayingId = playingId;
            EventName = eventName;
        }

        public uint PlayingId { get; private set; }

        public string EventName { get; private set; }

        public override string ToString()
        {
            return EventName + "#" + PlayingId;
        }
    }
}
